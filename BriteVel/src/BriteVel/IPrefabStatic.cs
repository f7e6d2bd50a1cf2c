/*
 * Declares a prefab event callback, a path getter, and the event kinds None, Init and Clear.
 */
namespace BriteVel
{
	public interface IPrefabStatic
	{
		void PrefabStaticEvent(PrefabStaticEventType prefabStaticEvent);
	}

	public interface IPrefabStaticPath
	{
		string GetPath();
	}

	public enum PrefabStaticEventType
	{
		None = 0,
		Init = 1,
		Clear = 2
	}
}
