/*
 * Holds a list of time levels, each an id, an interval and an opening id, and mirrors them into
 * ClientData as a count followed by value triples. Add rejects entries once the fixed capacity is
 * used up. Serialization rebuilds ClientData before handing off to the base class, and
 * deserialization reads the triples first. The tree view shows one child node listing every level.
 * A derived class reuses the same layout under the application time-level section type.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace UffTool.UffSections
{
   /// <summary>  FA Section filled with Time Levels </summary>
     public class UffFATimeLevels : UFFBase
   {
       public List<TimeLevel> TimeLevels { get;private set; }

       public UffFATimeLevels()
       {
           sectionType = eUFFSectionType.UFFSEC_FA_TIMELEVELS;
           TimeLevels = new List<TimeLevel>();
       }

       public eUffSecRetVal Add(UInt32 id,UInt32 interval,UInt32 opening_id)
       {
           // The remaining room is 496 minus the size the stored levels already take, and an entry
           // is accepted only if a whole TimeLevel still fits.
           int size = 496 - TimeLevels.Count * TimeLevel.MySize;
           if (size < TimeLevel.MySize) return eUffSecRetVal.SectionFull;
           TimeLevels.Add(new TimeLevel(id, interval,opening_id));
           return eUffSecRetVal.Ok;
       }

     public override void Serialize(BinaryWriter writer)
        {
            UpdateClientData();
            base.Serialize(writer);
        }

       public override void DeSerialize(BinaryReader reader)
        {
            // Levels read here are appended to whatever the list already holds, and ClientData is
            // rebuilt from the full list before base.DeSerialize reads on.
            int numberOfTimeLevels = reader.ReadInt32();
            for (int i = 0; i < numberOfTimeLevels; i++)
            {
                TimeLevels.Add(new TimeLevel(reader.ReadUInt32(), reader.ReadUInt32(), reader.ReadUInt32()));
            }
            UpdateClientData();
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get
            {
              return sectionType.ToString() + " - " + 
                  TimeLevels.Count + " time levels";
            }
        }

      public override string NodeInfo
        {
            get
            {
                return TimeLevels.Aggregate("",(b,c)=>b+"Id: "+c.Id+Environment.NewLine+" Interval: "+c.Interval+Environment.NewLine+" OpeningId: "+c.OpeningId);
            }
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode node = new UffTreeNode
                (NodeName, "");
            UffTreeNode childNode = new UffTreeNode("", NodeInfo);
            node.AddChildNode(childNode);
            return node;
        }

      private void UpdateClientData()
        {
            int i = 0;
            // The layout is the count, then id, interval and opening id for each level, so two
            // levels give 7 entries.
            ClientData = new UInt32[1 + TimeLevels.Count * 3];
            ClientData[i++] = (UInt32)TimeLevels.Count;
            foreach (TimeLevel sl in TimeLevels)
            {
                ClientData[i++] = sl.Id;
                ClientData[i++] = sl.Interval;
                ClientData[i++] = sl.OpeningId;
            }
        }
   }

   public class UffApplTimeLevels : UffFATimeLevels
   {
       public UffApplTimeLevels()
       {
           sectionType = eUFFSectionType.UFFSEC_APPL_TIMELEVELS;
       }

   }
}
