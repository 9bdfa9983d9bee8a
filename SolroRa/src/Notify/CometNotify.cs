/*
 * Keeps a list of CometNotifier objects and forwards content to each of them in the order they
 * were added. The content is the stored NotifyContent, a given string or a MessageIcomet.
 */
using System.Collections.Generic;
using SolroRa.Entities;

namespace SolroRa.Notify
{
    public abstract class CometNotify
    {
        public string NotifyContent;

        private List<CometNotifier> _Notifiers;

        public void AddNotifier(CometNotifier notifier)
        {
            // The list is created on the first AddNotifier call. Before that, every Notify
            // overload does nothing.
            if (_Notifiers == null)
            {

                _Notifiers = new List<CometNotifier>();
            }

            _Notifiers.Add(notifier);
        }

        public void Notify()
        {
            if (_Notifiers != null)
            {
                // Duplicates are notified once per registration. A notifier that adds another
                // notifier during this loop makes the List enumeration throw.
                foreach (CometNotifier notifier in _Notifiers)
                {
                    notifier.Notify(NotifyContent);
                }
            }
        }

        public void Notify(string content)
        {
            if (_Notifiers != null)
            {
                foreach (CometNotifier notifier in _Notifiers)
                {
                    notifier.Notify(content);
                }
            }
        }

        public void Notify(MessageIcomet message)
        {
            if (_Notifiers != null)
            {
                foreach (CometNotifier notifier in _Notifiers)
                {
                    notifier.Notify(message);
                }
            }
        }
    }

}
