/*
 * Holds a safety-parameter version record (template version, timestamp, version and a short user
 * name) and converts it to and from a six-word ClientData array used by the base section. Reading
 * takes four 32-bit integers and eight name bytes, rebuilds the timestamp as days and seconds
 * after 1979-12-31, and builds the info text. It then refills ClientData before the base reader
 * runs. Writing refills ClientData from the current properties before the base writer runs.
 */
using System;
using System.IO;
using System.Text;

namespace UffTool.UffSections
{
    /// <summary>
    /// major safety param section.
    /// </summary>
    public class UffSafetyParamVersion : UFFBase
    {
        /// <summary>
        /// Raw name bytes packed into ClientData words 4 and 5. Assigning UserName does not change
        /// them; only InitUserName or DeSerialize fills them.
        /// </summary>
        private readonly byte[] clientBytes = new byte[8];
        private int templateVersion;
        private DateTime dateTime;
        private int version;
        private string userName;
        private string nodeinfo;


        /// <summary>
        /// create the section with its values
        /// </summary>
        public UffSafetyParamVersion(int templateVersion, DateTime dateAndTime, int version, string userName)
        {
            sectionType = eUFFSectionType.UFFSEC_SAFETY_PARAM_VERSION;
            TemplateVersion = templateVersion;
            DateAndTime = dateAndTime;
            Version = version;
            InitUserName(userName);
        }

        /// <summary>
        /// 模板版本
        /// </summary>
        public int TemplateVersion { get => templateVersion; set => templateVersion = value; }
        /// <summary>
        /// 日期和时间
        /// </summary>
        public DateTime DateAndTime { get => dateTime; set => dateTime = value; }
        /// <summary>
        /// 版本
        /// </summary>
        public int Version { get => version; set => version = value; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get => userName; set => userName = value; }

        public override void Serialize(BinaryWriter writer)
        {
            // Must run first so that ClientData holds the current property values when the base
            // writer is called.
            SerializeData();
            base.Serialize(writer);
        }

        /// <summary>
        /// read from file
        /// </summary>
        /// <param name="reader"></param>
        public override void DeSerialize(BinaryReader reader)
        {
            TemplateVersion = reader.ReadInt32();
            // Days after 1979-12-31 and seconds into that day, combined by SetDateAndTime.
            int days = reader.ReadInt32();
            int seconds = reader.ReadInt32();
            Version = reader.ReadInt32();

            for (int i = 0; i < 8; i++)
            {
                clientBytes[i] = reader.ReadByte();
            }

            // Decodes all eight bytes as ASCII, giving an eight-character string.
            UserName = Encoding.ASCII.GetString(clientBytes);
            SetDateAndTime(days, seconds);
            DeSerializeData();
            // Rebuilds ClientData from the values just read so it matches them before the base
            // reader continues.
            SerializeData();
            base.DeSerialize(reader);
        }

        public override string NodeName => sectionType.ToString();
        /// <summary>
        /// 显示节点信息
        /// </summary>
        public override string NodeInfo => nodeinfo;

        /// <summary>
        /// 回去节点
        /// </summary>
        /// <returns></returns>
        public override UffTreeNode GetNode()
        {
            // The info child shows NodeInfo, which stays null until DeSerialize has built it.
            var node = new UffTreeNode(NodeName, "");
            var infoNode = new UffTreeNode("", NodeInfo);
            node.AddChildNode(infoNode);
            return node;
        }

        /// <summary>
        /// int时间与1979.12.31相隔的天数和秒数
        /// </summary>
        private void SetDateAndTime(int days, int seconds)
        {
            // Example: days 2 and seconds 36005 give 1980-01-02 10:00:05.
            var date = new DateTime(1979, 12, 31);
            var dateWithDays = date.AddDays(days);
            DateAndTime = dateWithDays.AddSeconds(seconds);
        }


        /// <summary>
        /// 序列化数据
        /// </summary>
        private void SerializeData()
        {
            var dateTimeYear = DateAndTime.Year;
            var dateTimeMonth = DateAndTime.Month;
            var dateTimeDay = DateAndTime.Day;
            // Only the calendar date is subtracted, so the time of day does not affect the day
            // count. Dates before 1979-12-31 give a negative count.
            var dtDayMinus = new DateTime(dateTimeYear, dateTimeMonth, dateTimeDay) - new DateTime(1979, 12, 31);
            var days = dtDayMinus.Days;

            var dtHour = DateAndTime.Hour * 3600;
            var dtMinute = DateAndTime.Minute * 60;
            var dtSecond = DateAndTime.Second;


            // Seconds since midnight, at most 86399. Fractions of a second are dropped, so
            // 10:00:05.7 gives 36005.
            var time = dtHour + dtMinute + dtSecond;

            // Packs the name bytes little-endian with byte 0 lowest, so the bytes 'A','B','C','D'
            // give 0x44434241.
            var userData = new uint[2];
            userData[0] = clientBytes[0];
            userData[0] |= (uint)clientBytes[1] << 8;
            userData[0] |= (uint)clientBytes[2] << 16;
            userData[0] |= (uint)clientBytes[3] << 24;
            userData[1] = clientBytes[4];
            userData[1] |= (uint)clientBytes[5] << 8;
            userData[1] |= (uint)clientBytes[6] << 16;
            userData[1] |= (uint)clientBytes[7] << 24;

            ClientData = new uint[6];

            // GetBytes followed by ToUInt32 keeps the same 32-bit pattern, so a negative value
            // such as -1 is stored as 0xFFFFFFFF.
            var arrayTemplateVersion = BitConverter.GetBytes(TemplateVersion);
            ClientData[0] = BitConverter.ToUInt32(arrayTemplateVersion, 0);

            var arrayDateAndTime = BitConverter.GetBytes(days);
            ClientData[1] = BitConverter.ToUInt32(arrayDateAndTime, 0);

            var arrayTime = BitConverter.GetBytes(time);
            ClientData[2] = BitConverter.ToUInt32(arrayTime, 0);

            var arrayVersion = BitConverter.GetBytes(Version);
            ClientData[3] = BitConverter.ToUInt32(arrayVersion, 0);

            ClientData[4] = userData[0];
            ClientData[5] = userData[1];
        }

        private void DeSerializeData()
        {
            nodeinfo = "TemplateVersion: " + TemplateVersion + Environment.NewLine +
                "DateAndTime: " + DateAndTime + Environment.NewLine +
                "Version: " + Version + Environment.NewLine +
                "UserName: " + UserName;
        }

        private void InitUserName(string v)
        {
            //序列化之前初始化写入到内存中
            if (v.Length >= 9)
            {
                throw new ArgumentException(@"客户名称超长：" + v);
            }

            var charIndex = 0;
            for (var strLen = 0; strLen < v.Length; strLen++)
            {
                // Each character with a code up to 128 becomes one byte. Anything higher throws
                // the same exception as an over-long name.
                if (v[strLen] <= 128)
                {
                    clientBytes[charIndex++] = Convert.ToByte(v[strLen]);
                }
                else
                {
                    throw new ArgumentException(@"客户名称超长：" + v);
                }
            }

            // Bytes past the name's length keep their earlier values, which are zero for a new
            // instance.
            UserName = v;
        }
    }
}
