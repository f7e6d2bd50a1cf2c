/*
 * Wraps an event origin, a list of int actor IDs and an untyped payload;
 * Request<T>.BuildResponseData creates it with the payload boxed as object.
 */
using System.Collections.Generic;
using TezukaProtocol.Common;

namespace TezukaProtocol.Request
{
    public struct ResponseData
    {
        public TezukaEvents.EventOrigin EVorigin;
        public List<int> ActorList;
        public object RawObject;

        public ResponseData(TezukaEvents.EventOrigin origin, List<int> actorList, object rawObject)
        {
            EVorigin = origin;
            ActorList = actorList;
            RawObject = rawObject;
        }
    }
}
