// Stand-in for NGUI's buttons and event delegates (UIButtonColor, UIButton, EventDelegate), written for this project.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Disabled,
    }

    // The state sets the button's look only, and nothing is drawn here.
    public void SetState(State state, bool instant)
    {
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    private bool _isEnabled = true;

    public bool isEnabled
    {
        get { return _isEnabled && enabled; }
        // Setting this only stores a flag here, whereas NGUI's setter also turns the button's
        // collider on or off and switches it to the Normal or Disabled state.
        set { _isEnabled = value; }
    }

    // NGUI sends OnClick to the clicked object; the button then runs its delegates if it is enabled.
    private void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

public class EventDelegate
{
    public class Parameter
    {
        public object value;
    }

    public delegate void Callback();

    private readonly MonoBehaviour _target;
    private readonly MethodInfo _method;
    private readonly Parameter[] _parameters;
    private readonly Callback _callback;

    public EventDelegate(Callback callback)
    {
        _callback = callback;
        _parameters = new Parameter[0];
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        _target = target;
        _method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        _parameters = new Parameter[_method != null ? _method.GetParameters().Length : 0];
        for (int i = 0; i < _parameters.Length; i++)
        {
            _parameters[i] = new Parameter();
        }
    }

    public Parameter[] parameters
    {
        get { return _parameters; }
    }

    public bool Execute()
    {
        if (_callback != null)
        {
            _callback();
            return true;
        }
        if (_method == null || _target == null)
        {
            return false;
        }
        object[] args = new object[_parameters.Length];
        for (int i = 0; i < args.Length; i++)
        {
            args[i] = _parameters[i].value;
        }
        _method.Invoke(_target, args);
        return true;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        list.Clear();
        list.Add(del);
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        Set(list, new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            del.Execute();
        }
    }
}
