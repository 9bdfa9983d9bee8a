/*
 * Abstract base for notifiers that accept either plain text or a MessageIcomet.
 */
using SolroRa.Entities;

namespace SolroRa.Notify
{
    public abstract class CometNotifier
    {
        public abstract bool Notify(string notifyContent);
        public abstract bool Notify(MessageIcomet message);
    }
}
