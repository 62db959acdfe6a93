/// <summary>
/// The columns of Texts.value.
/// </summary>
public enum Language
{
    English = 0,
    Russian = 1
}
