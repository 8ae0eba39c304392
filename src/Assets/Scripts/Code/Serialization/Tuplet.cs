using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxveVel.InternalGameCode.Serialization
{
    [XmlInclude(typeof(List<string>))]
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
        public T2 Value { get; set; }
    }
}
