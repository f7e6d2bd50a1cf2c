/*
 * Base of the request classes. It stores a callback for a response of type T, decodes an incoming
 * payload into T and invokes that callback with it.
 */
using System;
using System.Collections.Generic;
using TezukaProtocol.Common;

namespace TezukaProtocol.Request
{
	public interface IRequest
	{
		void HandleResponse(object response);
	}

	/// <summary>
	/// Base request.
	/// </summary>
	public abstract class Request<T> : IRequest
	{
		/// <summary>
		/// Filled by a constructor overload or by SetSubscriber. It must be set before
		/// HandleResponse runs, because it is invoked with no null check.
		/// </summary>
		private Action<T> subscriber;

		public Request() { }

		public Request(IRequestSubscriber<T> subscriber)
		{
			SetSubscriber(subscriber);
		}

        public Request(Action<T> callback)
        {
            SetSubscriber(callback);
        }

		public void SetSubscriber(IRequestSubscriber<T> subscriber)
		{
			this.subscriber = new Action<T>(subscriber.Callback);
		}

		public void SetSubscriber(Action<T> callback)
		{
			this.subscriber = callback;
		}

		/// <summary>
		/// Explicit interface member, so callers reach it through IRequest; response must be the
		/// zipped JSON bytes that Protocol.Serializer produces.
		/// </summary>
		void IRequest.HandleResponse(object response)
		{
			subscriber(Protocol.DeserializeData<T>(response));
		}

		public object BuildResponseData(TezukaEvents.EventOrigin origin, List<int> actors, T data)
		{
			return new ResponseData(origin, actors, data);
		}
	}

    public interface IRequestSubscriber<T>
    {
        void Callback(T data);
    }
}
