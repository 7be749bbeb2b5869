/*
 * Three stanza kinds, with Unknown for anything that is not a Term or a TypeDef.
 */
namespace Caldaza.Common
{
    public enum StanzaType
    {
        Term,
        TypeDef,
        Unknown
    }
}
