/*
 * Defines plain data records and a loader that turns a dynamic JSON collection into ServerRecord
 * objects. EntryLoader deserializes every element once in its constructor and keeps the list.
 * FilterByService then matches a record's Service text against an enum member's name, and
 * GroupByFlag buckets any record list by its Flag. ChatMessage is only a data holder with no logic
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace App
{
    /// <summary>
    /// Serves only as a container for the nested record types, the loader and the enum.
    /// </summary>
    public class Records
    {
        /// <summary>
        /// Every field is a string, Port included, so JSON numbers or text land here as text;
        /// Service needs the exact name of a ServiceKind member for FilterByService to pick the
        /// record.
        /// </summary>
        public class ServerRecord
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string id;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string address;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string profile;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string flag;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string port;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string service;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string subService;

            public string ID
            {
                get { return id; }
                set { id = value; }
            }

            public string Address
            {
                get { return address; }
                set { address = value; }
            }

            public string Profile
            {
                get { return profile; }
                set { profile = value; }
            }

            public string Flag
            {
                get { return flag; }
                set { flag = value; }
            }

            public string Port
            {
                get { return port; }
                set { port = value; }
            }

            public string Service
            {
                get { return service; }
                set { service = value; }
            }

            public string SubService
            {
                get { return subService; }
                set { subService = value; }
            }
        }

        public class ChatMessage
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int id;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string username;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string message;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int isActive;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private DateTime createdAt;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private int type;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string attachment;

            public int ID
            {
                get { return id; }
                set { id = value; }
            }

            public string Username
            {
                get { return username; }
                set { username = value; }
            }

            public string Message
            {
                get { return message; }
                set { message = value; }
            }

            public int Is_Active
            {
                get { return isActive; }
                set { isActive = value; }
            }


            public DateTime CreatedAt
            {
                get { return createdAt; }
                set { createdAt = value; }
            }

            public int Type
            {
                get { return type; }
                set { type = value; }
            }

            public string Attachment
            {
                get { return attachment; }
                set { attachment = value; }
            }
        }

        public class EntryLoader
        {
            IList<Records.ServerRecord> entries;

            /// <summary>
            /// Enumerates obj dynamically, so it must be enumerable at runtime, and re-parses each
            /// element from its ToString text, which for Newtonsoft tokens is the element's JSON;
            /// properties absent from that JSON stay null on the record.
            /// </summary>
            public EntryLoader(dynamic obj)
            {
                entries = new List<Records.ServerRecord>();

                foreach (var i in obj)
                {
                    Records.ServerRecord item = Newtonsoft.Json.JsonConvert.DeserializeObject<Records.ServerRecord>(i.ToString());

                    entries.Add(item);
                }
            }

            /// <summary>
            /// Hands out the stored list itself, so changes made through it show up in later calls
            /// to FilterByService.
            /// </summary>
            public IList<Records.ServerRecord> GetEntries()
            {
                return entries;
            }

            /// <summary>
            /// Matches with case-sensitive string equality: ServiceKind.Option3 selects records
            /// whose Service is exactly "Option3", not "option3" or "3". The result is a new list,
            /// empty when nothing matches.
            /// </summary>
            public IList<Records.ServerRecord> FilterByService(Records.ServiceKind service)
            {

                return entries.Where(p => p.Service == service.ToString()).ToList();

            }

            /// <summary>
            /// Lazy: grouping runs when the result is enumerated. Groups follow the order in which
            /// each Flag first appears, and records with a null Flag share one null-keyed group.
            /// </summary>
            public static IEnumerable<IGrouping<string, Records.ServerRecord>> GroupByFlag(IList<Records.ServerRecord> records)
            {

                return records.GroupBy(x => x.Flag);


            }

        }

        /// <summary>
        /// Only the member names matter to FilterByService, which compares them as text against
        /// ServerRecord.Service.
        /// </summary>
        public enum ServiceKind
        {
            Option0,
            Option1,
            Option2,
            Option3,
            Option4,
            Option5,
            Option6,
            Option7,
            Option8,
            Option9,
            Option10,
            Option11,
            Option12,
            Option13
        }
    }
}
