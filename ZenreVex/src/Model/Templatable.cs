using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A style value that is either custom or taken from a template: Value holds the value shown,
    /// TemplateId the template it came from (0 for a custom value).
    /// </summary>
    [ProtoContract]
    public class Templatable<T>
    {
        [ProtoMember(1)]
        public T Value;
        [ProtoMember(2)]
        public int TemplateId;

        public Templatable()
        {
        }

        public Templatable(T value)
        {
            Value = value;
        }

        public Templatable(Template<T> template)
        {
            Value = template.Value;
            TemplateId = template.Id;
        }

        public bool IsValid() => Value != null;
    }
}
