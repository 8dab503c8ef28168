// Replacement for the MusicXml library's Android part, which no registry serves: the ids of its
// Android resources, which the application's Resource.UpdateIdValues sets to the application's.
namespace MusicXmlAndroid
{
    public class Resource
    {
        public class String
        {
            public static int ApplicationName;
            public static int Hello;
        }
    }
}
