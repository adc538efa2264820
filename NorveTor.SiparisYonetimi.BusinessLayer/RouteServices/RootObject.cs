using System.Collections.Generic;

namespace NorveTor.SiparisYonetimi.BusinessLayer
{
    /// <summary>The reply of Bing Routes (REST/V1/Routes/Driving): the distance of the route, in km.</summary>
    public class RootObject
    {
        /// <summary>
        /// Only the fields this code reads are modelled; Json.NET skips the other keys of the
        /// reply.
        /// </summary>
        public List<ResourceSet> resourceSets { get; set; }
    }

    public class ResourceSet
    {
        public List<Resource> resources { get; set; }
    }

    public class Resource
    {
        public double travelDistance { get; set; }
    }

    /// <summary>The reply of Google Distance Matrix: the distance of each origin/destination pair, in metres.</summary>
    public class RootObjectGoogle
    {
        /// <summary>
        /// Rows follow the origins and elements follow the destinations, in request order.
        /// </summary>
        public List<GoogleRow> rows { get; set; }
    }

    public class GoogleRow
    {
        public List<GoogleElement> elements { get; set; }
    }

    public class GoogleElement
    {
        public GoogleDistance distance { get; set; }
    }

    public class GoogleDistance
    {
        public int value { get; set; }
    }
}
