/*
 * Upload copies the save manager's player GUID, premium flag, play counts, total game time and
 * rating flag into an IceStatistics. It then serializes that object to XML in a memory stream and
 * hands the bytes to MakeRequest.
 */
using System.Linq;
using Ice;
using System.Xml.Serialization;
using System.IO;

namespace Ice
{
    public class StatisticsManager
    {
        public class IceStatistics
        {
            public string PlayerGuid;
            public bool Premium;
            public int TimesPlayed;
            public int Victories;
            public int Loses;
            public int TotalGameTime;
            public bool Rated;
        }

        /// <summary>
        /// Built once per type and reused by every upload.
        /// </summary>
        static XmlSerializer serializer = new XmlSerializer(typeof(IceStatistics));

        public static void Upload()
        {
            var stats = new IceStatistics();
            stats.PlayerGuid = IceCore.SaveManager.UserGUID.ToString();
            stats.Premium = IceCore.IsPremium;
            stats.TimesPlayed = IceCore.SaveManager.TimesPlayed;
            stats.Victories = IceCore.SaveManager.Victories;
            stats.Loses = IceCore.SaveManager.Loses;
            // The int cast truncates total game time, so 125.9 becomes 125.
            stats.TotalGameTime = (int)IceCore.SaveManager.TotalGameTime;
            stats.Rated = IceCore.SaveManager.IsRated;
            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, stats);
                MakeRequest(ms.ToArray());
            }
        }

        static void MakeRequest(byte[] data)
        {}
    }
}
