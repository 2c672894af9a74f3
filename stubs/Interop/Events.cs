// Stand-in for the host program's object model (the host itself is not on these machines): the
// events an add-in registers; the host raises them, while they are enabled, when documents open,
// close and save and when objects are added or modified.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnerex.MindManager.Interop
{
    public delegate void EventFireHandler(int eventFlag, MmEventTime time, object pSource, ref object pExtra);

    public class Events
    {
        private readonly List<Event> _events = new List<Event>();
        private readonly HashSet<MmEventFlag> _raising = new HashSet<MmEventFlag>();

        public int Count { get { return _events.Count; } }

        public Event Add(MmEventFlag flag, MmEventTime time)
        {
            Event e = new Event(this, flag, time);
            _events.Add(e);
            return e;
        }

        internal void Remove(Event e)
        {
            _events.Remove(e);
        }

        /// <summary>Fires the enabled events of this kind; an event raised by its own handler is not fired again.</summary>
        internal void Raise(MmEventFlag flag, object source)
        {
            if (!_raising.Add(flag)) return;
            try
            {
                foreach (Event e in _events.Where(x => x.Flag == flag).ToList())
                    if (e.Enabled) e.RaiseFire(source);
            }
            finally
            {
                _raising.Remove(flag);
            }
        }
    }

    public class Event
    {
        private readonly Events _events;

        internal Event(Events events, MmEventFlag flag, MmEventTime time)
        {
            _events = events;
            Flag = flag;
            Time = time;
            Enabled = true;
        }

        public MmEventFlag Flag { get; }
        public MmEventTime Time { get; }
        public bool Enabled { get; set; }

        public event EventFireHandler Fire;

        internal void RaiseFire(object source)
        {
            object extra = null;
            if (Fire != null) Fire((int)Flag, Time, source, ref extra);
        }

        public void Delete()
        {
            _events.Remove(this);
        }
    }
}
