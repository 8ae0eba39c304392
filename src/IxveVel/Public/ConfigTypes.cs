/*
 * Finds and creates types from this assembly by reflection. The type list is read once and cached.
 * GetTypesAssignableFrom filters it by base type. GetAllInstantiableTypesImplementing keeps
 * concrete, non-generic types with a public parameterless constructor, and the Instantiate methods
 * create them through Activator. GetGameplayActionsForType creates one instance of each gameplay
 * action type and yields those whose ActionType matches.
 */
using System;
using System.Collections.Generic;

namespace IxveVel.Public
{
    public static class ConfigTypes
    {
        private static Type[] _gameTypes;

        private static Type[] GameTypes
        {
            get
            {
                // Filled on first use; only types of this assembly are ever searched.
                if (_gameTypes == null)
                {
                    _gameTypes = typeof(ConfigTypes).Assembly.GetTypes();
                }
                return _gameTypes;
            }
        }

        public static List<Type> GetTypesAssignableFrom(Type baseType)
        {
            List<Type> types = new List<Type>();
            foreach (Type type in GameTypes)
            {
                // The base type passes this test too, so it is included when it is defined in this
                // assembly.
                if (baseType.IsAssignableFrom(type))
                {
                    types.Add(type);
                }
            }
            return types;
        }

        public static IEnumerable<Type> GetAllInstantiableTypesImplementing(Type baseType)
        {
            foreach (Type type in GetTypesAssignableFrom(baseType))
            {
                if (!type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    yield return type;
                }
            }
        }

        public static object Instantiate(Type type)
        {
            return Activator.CreateInstance(type);
        }

        public static ICharacterLogic InstantiateCharacterLogic(Type type)
        {
            // The cast throws InvalidCastException when the created object does not implement the
            // interface.
            return (ICharacterLogic)Instantiate(type);
        }

        public static IGameplayAction InstantiateGameplayAction(Type type)
        {
            return (IGameplayAction)Instantiate(type);
        }

        public static IItemLogic InstantiateItemLogic(Type type)
        {
            return (IItemLogic)Instantiate(type);
        }

        public static IEnumerable<IGameplayAction> GetGameplayActionsForType(GameplayActionType actionType)
        {
            foreach (Type type in GetAllInstantiableTypesImplementing(typeof(IGameplayAction)))
            {
                IGameplayAction action = InstantiateGameplayAction(type);
                if (action.ActionType == actionType)
                {
                    yield return action;
                }
            }
        }
    }
}
