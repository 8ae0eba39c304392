/*
 * Collects dialog screens queued while one scope object is alive. The constructor makes it the
 * single active scope, QueueDialog hands each screen to it, and Dispose reports the last screen
 * and frees the slot, as in a using block.
 */
using UnityEngine;
using System;

namespace IxveVel.Public
{
    public abstract class QueuedDialogScope : IDisposable
    {
        protected DialogScreen _currentDialogScreen;

        private static QueuedDialogScope _instance = null;

        /// <summary>
        /// Outside a scope the call does nothing. Inside one, the first screen triggers
        /// OnFirstDialogQueued, and every call overwrites the stored screen, so only the latest is
        /// kept.
        /// </summary>
        public static void QueueDialog(DialogScreen screen)
        {
            if (_instance != null)
            {
                if (_instance._currentDialogScreen == null)
                {
                    _instance.OnFirstDialogQueued(screen);
                }

                _instance._currentDialogScreen = screen;
            }
        }

        protected abstract void OnFirstDialogQueued(DialogScreen screen);
        protected abstract void OnLastDialogQueued(DialogScreen screen);

        public QueuedDialogScope()
        {
            if (_instance != null)
            {
                throw new System.Exception("Cannot instantiate a 'QueuedDialogScope' while within another 'QueuedDialogScope'!");
            }

            _instance = this;
        }

        public virtual void Dispose()
        {
            if (_instance != null)
            {
                if (_instance._currentDialogScreen == null)
                {
                    DebugUtils.LogWarning("QueuedDialogScope was used when no dialog has been queued!");
                }
                else
                {
                    _instance.OnLastDialogQueued(_instance._currentDialogScreen);
                }
            }
            // The slot is cleared even when no screen was queued, so a new scope can be created
            // afterwards.
            _instance = null;
        }
    }
}
