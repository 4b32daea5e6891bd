/// <summary>
/// Internal contract for an object whose text can be set and read.
/// </summary>
internal interface IBoard
{
    void SetText(string str);
    string GetText();
}
