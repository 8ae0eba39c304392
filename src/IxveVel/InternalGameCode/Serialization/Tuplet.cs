using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxveVel.InternalGameCode.Serialization
{
    /// <summary>
    /// Has a public parameterless constructor and settable properties, as XmlSerializer needs to
    /// read it back.
    /// </summary>
    public class Tuplet<T1, T2>
    {
        public Tuplet()
        { }

        public Tuplet(T1 key, T2 value)
        {
            Key = key;
            Value = value;
        }

        public T1 Key { get; set; }

        // Bag values: primitives go by xsi:type; RandomEventsManager also stores a List<string>.
        [XmlElement("Value")]
        [XmlElement("Values", typeof(List<string>))]
        public T2 Value { get; set; }
    }
}
