/// <summary>
/// Mail payload kinds with explicit values 0 to 5; Text is 0.
/// </summary>
public enum MailType
{
	Text=0,
	Food=1,
	Potion=2,
	Gold=3,
	Silver=4,
	Egg=5,
}
