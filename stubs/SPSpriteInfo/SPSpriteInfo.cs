// Stand-in for the sprite-packer plug-in's sprite info: the scripts only declare a field of this
// type (SPAction.spriteInfo) and read none of its members, so it holds nothing.
namespace SimpleSpritePacker
{
    [System.Serializable]
    public class SPSpriteInfo
    {
    }
}
