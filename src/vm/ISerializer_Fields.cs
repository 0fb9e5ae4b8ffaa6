/*
 * Holds NULL, a shared ISerializer built once in the static constructor, whose save and load
 * accept any object and name and do nothing.
 */
namespace com.prirevia.mobile.vm
{
	
    public struct ISerializer_Fields
    {
        public static readonly ISerializer NULL;
        static ISerializer_Fields()
        {
            NULL = new AnonymousClassISerializer();
        }
    }
    
    public class AnonymousClassISerializer : ISerializer
    {
        public virtual void load(IVMSerializable object_Renamed, string name)
        {
        }

        public virtual void save(IVMSerializable object_Renamed, string name)
        {
        }
    }
}
