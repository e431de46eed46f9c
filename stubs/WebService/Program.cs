// Stand-in for the distributor's central web service (ElitFirstService.asmx) and the automation
// firm's (otomservice.asmx), which can't be had on these machines. A small SOAP 1.1 server on
// HttpListener at 127.0.0.1 that answers both paths with the methods LordeVel's proxies call,
// keeping everything it holds in one file, a DataSet's XML: one table for each kind of record
// (named after its method, one column for each argument, plus Service and Passive) and a table
// Firms (DistributorId, DealerId, DealerName, Date, Type, Code1, Code2) that TabloCekFirmalar
// answers from. The file is read and written on every call, so it can be read afterwards and
// firms can be put there beforehand. A plain GET is answered with 200.
//
// Usage: mono WebServiceStub.exe PORT STORE-FILE
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace WebServiceStub
{
    internal static class Program
    {
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string Tempuri = "http://tempuri.org/";
        private static readonly string[] Records = { "PumpIslands", "InterfaceUnits", "FuelPumps", "FuelTanks", "FuelNozzles", "PumpSales", "TankMovements", "A5Tables" };
        // The kinds of DefinePassive, 1 to 5.
        private static readonly string[] PassiveKinds = { "FuelTanks", "FuelNozzles", "FuelPumps", "InterfaceUnits", "PumpIslands" };
        private static string _file;

        private static void Main(string[] args)
        {
            _file = args[1];
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Web service stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                context.Response.Close();
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            string service = context.Request.Url.AbsolutePath.TrimStart('/').ToLowerInvariant();
            if (context.Request.HttpMethod == "GET")
            {
                Reply(context.Response, 200, "<html><body>" + service + "</body></html>");
                return;
            }
            var request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlElement call = request.GetElementsByTagName("Body", Soap)[0].ChildNodes.OfType<XmlElement>().First();
            var args = call.ChildNodes.OfType<XmlElement>().ToDictionary(e => e.LocalName, e => e.InnerText);
            string method = call.LocalName;
            Console.WriteLine(service + " " + method + " " + string.Join(", ", args.Values));

            var store = new DataSet("Store");
            if (File.Exists(_file)) store.ReadXml(_file);
            object result;
            if (Records.Contains(method)) result = Save(store, method, service, args);
            else if (method == "DefinePassive") result = DefinePassive(store, args);
            else if (method == "ReloadTankMovements") result = Reload(store, args);
            else if (method == "TabloCekFirmalar") result = Firms(store, args["distributorId"]);
            else
            {
                Reply(context.Response, 500, Envelope(w =>
                {
                    w.WriteStartElement("soap", "Fault", Soap);
                    w.WriteElementString("faultcode", "soap:Client");
                    w.WriteElementString("faultstring", "Unknown method " + method);
                    w.WriteEndElement();
                }));
                return;
            }
            // Written aside and renamed, so that a reader never sees half a file.
            store.WriteXml(_file + ".new", XmlWriteMode.WriteSchema);
            if (File.Exists(_file)) File.Replace(_file + ".new", _file, null);
            else File.Move(_file + ".new", _file);
            Reply(context.Response, 200, Envelope(w =>
            {
                w.WriteStartElement(method + "Response", Tempuri);
                w.WriteStartElement(method + "Result");
                var ds = result as DataSet;
                if (ds == null) w.WriteString(result.ToString());
                else
                {
                    ds.WriteXmlSchema(w);
                    ds.WriteXml(w, XmlWriteMode.DiffGram);
                }
                w.WriteEndElement();
                w.WriteEndElement();
            }));
        }

        private static bool IsGuid(Dictionary<string, string> args, string name)
        {
            Guid g;
            return Guid.TryParse(args[name], out g);
        }

        private static DataTable Table(DataSet store, string name, IEnumerable<string> columns)
        {
            DataTable t = store.Tables[name] ?? store.Tables.Add(name);
            foreach (string c in columns)
                if (!t.Columns.Contains(c)) t.Columns.Add(c);
            return t;
        }

        private static bool Same(object a, string b)
        {
            return string.Equals(a.ToString(), b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Keeps the record under its dealer and id, replacing an earlier one: 1, or -1 for an id that is no GUID.</summary>
        private static int Save(DataSet store, string method, string service, Dictionary<string, string> args)
        {
            string idName = args.Keys.First();
            if (!IsGuid(args, idName) || !IsGuid(args, "dealerId") || !IsGuid(args, "distributorId")) return -1;
            DataTable t = Table(store, method, args.Keys.Concat(new[] { "Service", "Passive" }));
            foreach (DataRow old in t.Select().Where(r => Same(r[idName], args[idName]) && Same(r["dealerId"], args["dealerId"])))
                t.Rows.Remove(old);
            DataRow row = t.NewRow();
            foreach (var a in args) row[a.Key] = a.Value;
            row["Service"] = service;
            row["Passive"] = "0";
            t.Rows.Add(row);
            return 1;
        }

        /// <summary>Marks the dealer's records of the kind whose ids are not in the list passive, and answers how many.</summary>
        private static int DefinePassive(DataSet store, Dictionary<string, string> args)
        {
            int kind = int.Parse(args["id"]);
            if (kind < 1 || kind > PassiveKinds.Length || store.Tables[PassiveKinds[kind - 1]] == null) return 0;
            DataTable t = store.Tables[PassiveKinds[kind - 1]];
            var listed = new HashSet<string>(args["value"].Split(',').Select(v => v.Trim().Trim('\'')), StringComparer.OrdinalIgnoreCase);
            int count = 0;
            foreach (DataRow r in t.Rows)
            {
                if (Same(r["dealerId"], args["dealerId"]) && !listed.Contains(r[0].ToString()) && r["Passive"].ToString() != "1")
                {
                    r["Passive"] = "1";
                    count++;
                }
            }
            return count;
        }

        /// <summary>Drops the tank movement so that it can be sent again, and answers how many rows went.</summary>
        private static int Reload(DataSet store, Dictionary<string, string> args)
        {
            DataTable t = store.Tables["TankMovements"];
            if (t == null) return 0;
            DataRow[] rows = t.Select().Where(r => Same(r["id"], args["id"]) && Same(r["dealerId"], args["dealerId"])).ToArray();
            foreach (DataRow r in rows) t.Rows.Remove(r);
            return rows.Length;
        }

        private static DataSet Firms(DataSet store, string distributorId)
        {
            string[] columns = { "DealerId", "DealerName", "Date", "Type", "Code1", "Code2" };
            DataTable kept = Table(store, "Firms", new[] { "DistributorId" }.Concat(columns));
            var answer = new DataSet("Firmalar");
            DataTable t = Table(answer, "Firms", columns);
            foreach (DataRow r in kept.Rows)
                if (Same(r["DistributorId"], distributorId))
                    t.Rows.Add(columns.Select(c => r[c]).ToArray());
            answer.AcceptChanges();
            return answer;
        }

        private static string Envelope(Action<XmlWriter> body)
        {
            var text = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(text))
            {
                w.WriteStartElement("soap", "Envelope", Soap);
                w.WriteStartElement("soap", "Body", Soap);
                body(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return text.ToString();
        }

        private static void Reply(HttpListenerResponse response, int status, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text.Replace("encoding=\"utf-16\"", "encoding=\"utf-8\""));
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = b.Length;
            response.OutputStream.Write(b, 0, b.Length);
        }
    }
}
