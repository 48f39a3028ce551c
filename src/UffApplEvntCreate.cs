/*
 * Holds one UFF section made of event definitions, each packed into two 32-bit words. Events
 * arrive either from a stream in DeSerialize or through AddEvent, which packs the event type,
 * permanent-fault flag, basic code and field bus code. BuildClientData flattens the counts and
 * every event's words into ClientData, and both Serialize and DeSerialize rebuild it before
 * calling the base class. GetNode and NodeInfo show the decoded fields for a tree view, and
 * EventDef does the packing and unpacking.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;


namespace UffTool.UffSections
{
    public class UffApplEvntCreate : UFFBase
    {
        /// <summary>
        /// Stored events; NumberOfEventsInSection is their count, which can differ from
        /// NumberOfEvents, a declared total set by the constructor or read from the stream.
        /// </summary>
        public List<EventDef> Events;

        public int NumberOfEventsInSection => Events.Count;

        public UffApplEvntCreate(int numberOfEvents)
        {
            sectionType = eUFFSectionType.UFFSEC_APPL_EVNT_CREATE;
            Events = new List<EventDef>();
            NumberOfEvents = numberOfEvents;
        }

        private int _numberOfEvents;
        public int NumberOfEvents
        {
            get { return _numberOfEvents; }
            set { _numberOfEvents = value; }
        }

        #region Serialization/Deserialization
        public override void Serialize(BinaryWriter writer)
        {
            BuildClientData();
            base.Serialize(writer);
        }

        /// <summary>
        /// Reads the declared total, then a count of word pairs, turning each pair into one
        /// EventDef. The eventData array can be reused across iterations because EventDef copies
        /// the values into its own array. Events are appended to whatever the list already holds.
        /// </summary>
        public override void DeSerialize(BinaryReader reader)
        {
            NumberOfEvents = reader.ReadInt32();
            int count = reader.ReadInt32();
            uint[] eventData = new uint[2];
            for (int i = 0; i < count; i++)
            {
                // read event basic data
                eventData[0] = reader.ReadUInt32();
                EventDef eventDef;
                // read out next word that contains basic and field bus code
                eventData[1] = reader.ReadUInt32();

                // create an event definition from bus data
                eventDef = new EventDef(eventData);

                Events.Add(eventDef);
            }
            BuildClientData();
            base.DeSerialize(reader);
        }
        #endregion

        #region TreeView node services
        public override string NodeName
        {
            // For example, 3 stored events against a declared total of 10 gives the section type
            // followed by " 3/10:".
            get { return (string.Concat(sectionType, " ", NumberOfEventsInSection, "/", NumberOfEvents, ":")); }
        }
        public override string NodeInfo
        {
            get { return (Events.Aggregate("", (b, c) => string.Concat(b, "Type: ", c.Type, Environment.NewLine, "Permanent fault: ", c.PermanentFault, Environment.NewLine, "Basic code: ", c.BasicCode, Environment.NewLine, "Field bus code: ", c.FieldBusCode, Environment.NewLine))); }
        }
        #endregion
        
        public override UffTreeNode GetNode()
        {
            UffTreeNode n;
            UffTreeNode eventNode;
            int eventCounter;
            string s;

            // With no events the section is a single node without children.
            if (Events.Count > 0)
            {
                n = new UffTreeNode(NodeName, "");
                eventCounter = 1;

                foreach (EventDef def in Events)
                {
                    s = "Type: " + def.Type + Environment.NewLine;
                    s += "Permanent fault: " + def.PermanentFault + Environment.NewLine;
                    s += "Basic code: " + def.BasicCode + Environment.NewLine;
                    s += "Field bus code: " + def.FieldBusCode;
                    // Child nodes are numbered from 1 in list order.
                    eventNode = new UffTreeNode((eventCounter++).ToString(), "");
                    eventNode.AddChildNode(new UffTreeNode(s, ""));
                    n.AddChildNode(eventNode);
                }
                return n;
            }
            else
            {
                return new UffTreeNode(NodeName, "");
            }
        }
        
        /// <summary>
        /// Layout: word 0 is the declared total, word 1 the stored count, then two words per event
        /// in list order; two events give a length of 6 with event words at indices 2 to 5. The
        /// byte round-trip reinterprets each signed int from Events as a uint with the same bits.
        /// </summary>
        void BuildClientData()
        {
            int newLength;
            int ii = 0;

            newLength = NumberOfEventsInSection * 2 + 2;
            ClientData = new uint[newLength];

            ClientData[0] = (uint) NumberOfEvents;
            ClientData[1] = (uint) NumberOfEventsInSection;
            
            foreach (EventDef e in Events)
            {
                for (int i = 0; i < 2; i++)
                {
                    ClientData[2 + ii++] = BitConverter.ToUInt32(BitConverter.GetBytes(e.Events[i]), 0);
                }
            }
        }
        
        public eUffSecRetVal AddEvent(EventType eventType, bool permanentFault, ushort basicCode, ushort fieldBusCode)
        {
            uint[] eventData;
            int len;

            // Room is 495 words minus two per stored event, and an event needs two, so AddEvent
            // accepts a 247th event (1 word left after it) but refuses a 248th.
            len = 495 - 2 * NumberOfEventsInSection;
            if (len < 2) return eUffSecRetVal.SectionFull;

            // Word 0 holds the type in bits 0 to 3 and the permanent-fault flag in bit 4; word 1
            // holds the basic code in its low half and the field bus code in its high half, so
            // basic 0x0012 with field bus 0x0034 packs to 0x00340012.
            eventData = new uint[2];
            
            // basic event type
            if (((byte)eventType) > 15 || ((int)eventType) < 0) throw new ArgumentOutOfRangeException("eventType", eventType, "Event type can be from none -> toggle.");
            eventData[0] = Convert.ToUInt32(eventType);
            
            // Adding 16 sets bit 4 because the type already fits in bits 0 to 3.
            if (permanentFault) eventData[0] += 16;
            
            // basic event code
            eventData[1] = basicCode;

            // field bus event code
            eventData[1] |= (uint)fieldBusCode << 16;
            
            // create event definition
            EventDef newEvent = new EventDef(eventData);
            
            Events.Add(newEvent);

            return eUffSecRetVal.Ok;
        }
    }

    public class EventDef
    {
        ushort[] _data;

        /// <summary>
        /// Splits each word into its low then high 16-bit half, so _data[0] and _data[1] come from
        /// word 0, and _data[2] and _data[3] from word 1. Any array that is not exactly two words
        /// long throws.
        /// </summary>
        public EventDef(uint[] data)
        {
            if (data.Length != 2) throw new ArgumentException("Event data is in word pairs (uint data must contain 1 or 2 elements), data passed had " + data.Length + " elements.");
            _data = new ushort[4];
            int i = 0;
            foreach (uint d in data)
            {
                int val = (int)d;
                _data[i++] = (ushort)(0xFFFF & val);
                _data[i++] = (ushort)(0xFFFF & (val >> 16));
            }
        }

        public int[] Events
        {
            get
            {
                int[] ret;
                ret = new int[2];
                // The shift is done in int, so a high half of 0x8000 or more yields a negative
                // value, which still carries the original bits.
                ret[0] = _data[0] | (_data[1] << 16);
                ret[1] = _data[2] | (_data[3] << 16);
                return ret;
            }
        }

        public EventType Type
        {
            get { return (EventType)Globals.GetBits(_data[0], 0, 4); }
            // Clears the low four bits and ORs in the new type, leaving the fault flag and higher
            // bits unchanged.
            set { _data[0] = (ushort)(_data[0] & ~15 | (int)value); }
        }

        public bool PermanentFault
        {
            get { return (Globals.GetBits(_data[0], 4, 1) == 1); }
            // The mask 0xFFEF clears only bit 4.
            set
            {
                if (value)
                    _data[0] |= 16;
                else
                    _data[0] &= 0xFFEF;
            }
        }

        public ushort BasicCode
        {
            get { return _data[2]; }
            set { _data[2] = value; }
        }

        public ushort FieldBusCode
        {
            get { return _data[3]; }
            set { _data[3] = value; }
        }
    }
}
