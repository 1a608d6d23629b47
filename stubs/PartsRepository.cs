// Stands in for the host program's parts repository (Autodesk.ZenlaTro.PartsRepository), which is not here:
// a plain property bag for parts and the repository, geometry and size types that the content layer reads.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.ZenlaTro.PartsRepository
{
    public enum AttributeNameIds
    {
        VALVEBODYFAMILYID,
        ACTFAMILYID
    }

    public enum Units
    {
        OutputMetric,
        OutputImperial
    }

    public class PartRepository
    {
        public string Type;
        public string Name;

        public PartRepository(string type, string name)
        {
            Type = type;
            Name = name;
        }

        public string ConvertAttributeNameIds(AttributeNameIds id)
        {
            switch (id)
            {
                case AttributeNameIds.VALVEBODYFAMILYID:
                    return "ValveBodyFamilyId";
                case AttributeNameIds.ACTFAMILYID:
                    return "ActuatorFamilyId";
            }
            return id.ToString();
        }
    }

    public class PartGeometry
    {
        public string Name;
        public string Definition;
    }

    public class Part
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public PartRepository Repository;
        public string Version;
        public string PartType;
        public PartGeometry Geometry;

        public ICollection<string> PropertyNames
        {
            get { return m_properties.Keys; }
        }

        public object this[string name]
        {
            get { return m_properties[name]; }
            set { m_properties[name] = value; }
        }
    }

    public class NominalDiameter
    {
        public static readonly string Metric = "mm";
        public static readonly string Imperial = "in";

        public NominalDiameter(string units, double value)
        {
            Units = units;
            Value = value;
        }

        public string Units { get; private set; }
        public double Value { get; private set; }

        public override bool Equals(object obj)
        {
            NominalDiameter other = obj as NominalDiameter;
            return null != other && other.Units == Units && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Units.GetHashCode() ^ Value.GetHashCode();
        }

        // The factor that turns a length in 'from' into one in 'to'.
        public static double GetScale(Units from, Units to)
        {
            if (from == to)
                return 1.0;
            return (from == PartsRepository.Units.OutputImperial) ? 25.4 : 1.0 / 25.4;
        }
    }

    public static class Module1
    {
        // The catalog file's path without its extension: the folder beside it that holds its images.
        public static string StripCatalogExtension(string catalogPath)
        {
            return Path.ChangeExtension(catalogPath, null);
        }
    }
}

namespace Autodesk.ZenlaTro.PartsRepository.Filtering
{
}

namespace Autodesk.ZenlaTro.DataObjects
{
}
