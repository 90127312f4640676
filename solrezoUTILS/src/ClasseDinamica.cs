/*
 * Exposes a fixed set of member names, declared once at construction, as properties of a dynamic
 * object whose values live in the _fields dictionary. Assignment succeeds only for declared names.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace _solrezo.UTILS
{
    public class ClasseDinamica : DynamicObject
    {
        public class Field
        {
            public string FieldName;
            public System.Type FieldType;
        }
        public Dictionary<string, object> _fields;
        public ClasseDinamica(List<Field> fields)
        {
            _fields = new Dictionary<string, object>();
            // Every declared name starts as null. A duplicate FieldName makes Dictionary.Add
            // throw, and FieldType is not stored.
            fields.ForEach(x => _fields.Add(x.FieldName, null));
        }
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            if (_fields.ContainsKey(binder.Name))
            {
                _fields[binder.Name] = value;
                return true;
            }
            return false;
        }
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = _fields[binder.Name];
            return true;
        }
    }
}
