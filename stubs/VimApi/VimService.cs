// Stand-in for the VMware VIM web-service proxy (VimApi.VimService) and the ESX/vCenter server
// behind it. Neither can be had here: this class answers from an inventory file instead, named by
// the environment variable VIMAPI_INVENTORY (see stubs/inventory.xml). The inventory names the host
// it serves, the accepted login, the managed objects with their property values, and the perf
// sample series.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace VimApi
{
    public class VimService
    {
        private Inventory _inventory;
        private bool _loggedIn;

        public string Url;
        /// <summary>
        /// Timeout and CookieContainer are never read in this stub, whereas the SOAP proxy applies
        /// them to each request.
        /// </summary>
        public int Timeout;
        public CookieContainer CookieContainer;

        public ServiceContent RetrieveServiceContent(ManagedObjectReference _this)
        {
            return Connect().serviceContent;
        }

        /// <summary>
        /// The locale argument is ignored here. The real Login uses it for the session's locale.
        /// </summary>
        public UserSession Login(ManagedObjectReference _this, string userName, string password, string locale)
        {
            Inventory inv = Connect();
            if (userName != inv.user || password != inv.password)
            {
                throw new SoapException("Cannot complete login due to an incorrect user name or password.", SoapException.ClientFaultCode);
            }
            _loggedIn = true;
            return new UserSession();
        }

        public void Logout(ManagedObjectReference _this)
        {
            Session();
            _loggedIn = false;
        }

        public ObjectContent[] RetrieveProperties(ManagedObjectReference _this, PropertyFilterSpec[] specSet)
        {
            Inventory inv = Session();
            List<ObjectContent> result = new List<ObjectContent>();
            foreach (PropertyFilterSpec spec in specSet)
            {
                foreach (PropertySpec propSpec in spec.propSet)
                {
                    foreach (InventoryObject o in inv.objects)
                    {
                        if (o.type != propSpec.type || !Selected(o, spec.objectSet))
                        {
                            continue;
                        }
                        List<DynamicProperty> props = new List<DynamicProperty>();
                        foreach (string path in propSpec.pathSet)
                        {
                            object val = o.Get(path);
                            if (val != null)
                            {
                                DynamicProperty p = new DynamicProperty();
                                p.name = path;
                                p.val = val;
                                props.Add(p);
                            }
                        }
                        if (props.Count > 0)
                        {
                            ObjectContent oc = new ObjectContent();
                            oc.obj = o.Ref();
                            oc.propSet = props.ToArray();
                            result.Add(oc);
                        }
                    }
                }
            }
            return result.Count == 0 ? null : result.ToArray();
        }

        /// <summary>
        /// This stub ignores the begin and end times, whereas the real call limits the metrics to
        /// that time span.
        /// </summary>
        public PerfMetricId[] QueryAvailablePerfMetric(ManagedObjectReference _this, ManagedObjectReference entity, DateTime beginTime, bool beginTimeSpecified, DateTime endTime, bool endTimeSpecified, int intervalId, bool intervalIdSpecified)
        {
            List<PerfMetricId> ids = new List<PerfMetricId>();
            foreach (PerfSeries s in Series(entity.Value, intervalIdSpecified ? intervalId : 0))
            {
                ids.Add(s.Id());
            }
            return ids.ToArray();
        }

        public PerfEntityMetricBase[] QueryPerf(ManagedObjectReference _this, PerfQuerySpec[] querySpec)
        {
            List<PerfEntityMetricBase> result = new List<PerfEntityMetricBase>();
            foreach (PerfQuerySpec q in querySpec)
            {
                List<PerfMetricSeries> values = new List<PerfMetricSeries>();
                foreach (PerfSeries s in Series(q.entity.Value, q.intervalIdSpecified ? q.intervalId : 0))
                {
                    if (q.metricId != null && !Array.Exists(q.metricId, delegate(PerfMetricId m) { return m.counterId == s.counter && (m.instance ?? "") == s.instance; }))
                    {
                        continue;
                    }
                    PerfMetricIntSeries series = new PerfMetricIntSeries();
                    series.id = s.Id();
                    series.value = s.values;
                    if (q.maxSampleSpecified && q.maxSample > 0 && s.values.Length > q.maxSample)
                    {
                        series.value = new long[q.maxSample];
                        Array.Copy(s.values, s.values.Length - q.maxSample, series.value, 0, q.maxSample);
                    }
                    values.Add(series);
                }
                PerfEntityMetric metric = new PerfEntityMetric();
                metric.value = values.ToArray();
                result.Add(metric);
            }
            return result.ToArray();
        }

        private List<PerfSeries> Series(string entity, int intervalId)
        {
            List<PerfSeries> found = new List<PerfSeries>();
            foreach (PerfSeries s in Session().series)
            {
                if (s.entity == entity && (intervalId == 0 || s.interval == intervalId))
                {
                    found.Add(s);
                }
            }
            return found;
        }

        // Objects named by the object specs, or every object when a spec traverses from its object.
        private static bool Selected(InventoryObject o, ObjectSpec[] objectSet)
        {
            foreach (ObjectSpec os in objectSet)
            {
                if (os.selectSet != null && os.selectSet.Length > 0)
                {
                    return true;
                }
                if (!os.skip && os.obj.type == o.type && os.obj.Value == o.id)
                {
                    return true;
                }
            }
            return false;
        }

        private Inventory Session()
        {
            Inventory inv = Connect();
            if (!_loggedIn)
            {
                throw new SoapException("The session is not authenticated.", SoapException.ClientFaultCode);
            }
            return inv;
        }

        // A host other than the inventory's has no server behind it.
        private Inventory Connect()
        {
            if (_inventory == null)
            {
                string file = Environment.GetEnvironmentVariable("VIMAPI_INVENTORY");
                Inventory inv = null;
                if (!String.IsNullOrEmpty(file) && File.Exists(file))
                {
                    using (FileStream fs = File.OpenRead(file))
                    {
                        inv = (Inventory)Inventory.Serializer().Deserialize(fs);
                    }
                }
                if (inv == null || !String.Equals(new Uri(Url).Host, inv.host, StringComparison.OrdinalIgnoreCase))
                {
                    throw new WebException("Unable to connect to the remote server",
                        new System.Net.Sockets.SocketException(10061), WebExceptionStatus.ConnectFailure, null);
                }
                _inventory = inv;
            }
            return _inventory;
        }
    }

    /// <summary>
    /// What the stand-in server serves, read from the inventory file.
    /// </summary>
    [XmlRoot("inventory")]
    public class Inventory
    {
        [XmlAttribute] public string host;
        [XmlAttribute] public string user;
        [XmlAttribute] public string password;
        public ServiceContent serviceContent;
        [XmlElement("object")] public InventoryObject[] objects;
        [XmlElement("series")] public PerfSeries[] series;

        // Property values are typed by xsi:type with the names of this assembly's types.
        public static XmlSerializer Serializer()
        {
            List<Type> types = new List<Type>();
            types.Add(typeof(string[]));
            foreach (Type t in typeof(Inventory).Assembly.GetTypes())
            {
                if (t.IsPublic && (t.IsEnum || t.IsSubclassOf(typeof(DynamicData)) || t == typeof(ManagedObjectReference)))
                {
                    types.Add(t);
                    types.Add(t.MakeArrayType());
                }
            }
            return new XmlSerializer(typeof(Inventory), types.ToArray());
        }
    }

    public class InventoryObject
    {
        [XmlAttribute] public string type;
        [XmlAttribute] public string id;
        [XmlElement("prop")] public DynamicProperty[] props;

        public ManagedObjectReference Ref()
        {
            ManagedObjectReference mor = new ManagedObjectReference();
            mor.type = type;
            mor.Value = id;
            return mor;
        }

        // A dotted path reads the fields below a stored property, e.g. "config.name".
        public object Get(string path)
        {
            string[] parts = path.Split('.');
            object val = null;
            foreach (DynamicProperty p in props)
            {
                if (p.name == parts[0])
                {
                    val = p.val;
                }
            }
            for (int i = 1; i < parts.Length && val != null; i++)
            {
                FieldInfo f = val.GetType().GetField(parts[i]);
                val = f == null ? null : f.GetValue(val);
            }
            return val;
        }
    }

    public class PerfSeries
    {
        [XmlAttribute] public string entity;
        [XmlAttribute] public int counter;
        [XmlAttribute] public string instance = "";
        [XmlAttribute] public int interval;
        [XmlAttribute] public long[] values;

        public PerfMetricId Id()
        {
            PerfMetricId id = new PerfMetricId();
            id.counterId = counter;
            id.instance = instance;
            return id;
        }
    }
}
