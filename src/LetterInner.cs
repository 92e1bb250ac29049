/*
 * Holds a letter's sender, recipient and text, each set once by the constructor.
 */
namespace Assets.Code
{
public class LetterInner
    {

    public Person from;
    public Person to;
    public string text;
    public LetterInner(Person from, Person to, string text)
    {
        this.from = from;
        this.to = to;
        this.text = text;
    }
}
}
