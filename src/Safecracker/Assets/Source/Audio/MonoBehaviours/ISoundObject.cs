public interface ISoundObject
{
}
