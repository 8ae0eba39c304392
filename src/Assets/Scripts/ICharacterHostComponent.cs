public interface ICharacterHostComponent
{
}
