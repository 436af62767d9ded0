/// <summary>
/// HUD text sizes; HUDTextElement stores the value as a byte.
/// </summary>
public enum TextType
{
	BigText,
	MedText,
	MiniText
}
