/*
 * Loops a Scrollbar forever: after a 2-second pause at value 1 it slides toward ScrollOffset,
 * waits 2 seconds there, then snaps back to 1 and starts again.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScrollBar : MonoBehaviour
{
    private const float ScrollSpeed = 0.05f;
    private const float ScrollOffset = 0.09432044f;

    private float _scrollTimeDelay = 2f;

    private float _time;
    private bool _finishedScrolling;
    private Scrollbar _scrollBar;

    private void Start()
    {
        _time = Time.time;
        _scrollBar = GetComponent<Scrollbar>();
        _scrollBar.value = 1;
    }

    private void Update()
    {
        if (_time + _scrollTimeDelay < Time.time && !_finishedScrolling)
        {
            // MoveTowards lands exactly on its target, so the equality test below does fire; at
            // 0.05 per second the distance of about 0.906 takes roughly 18 seconds.
            _scrollBar.value = Mathf.MoveTowards(_scrollBar.value, ScrollOffset, ScrollSpeed * Time.deltaTime);
            if (_scrollBar.value == ScrollOffset)
            {
                _finishedScrolling = true;
                _time = Time.time;
            }
        }

        if (_finishedScrolling && _time + _scrollTimeDelay < Time.time)
        {
            _scrollBar.value = 1;
            _time = Time.time;
            _finishedScrolling = false;
        }
    }
}
