/*
 * Declares a listener callback that takes one of five lifecycle events, from Start through
 * Destroy.
 */
namespace BriteVel
{
	public interface IMonoProxyListener
	{
		void ProxyEvent(MonoEvent monoEvent);
	}

	public enum MonoEvent
	{
		Start = 0,
		Update = 1,
		LateUpdate = 2,
		FixedUpdate = 3,
		Destroy = 4
	}
}
