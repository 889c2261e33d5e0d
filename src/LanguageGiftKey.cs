/// <summary>
/// Serializable enum of three gift keys, valued 0, 1 and 2.
/// </summary>
[System.Serializable]
public enum LanguageGiftKey
{
	null_key,
	gift_reward_title,
	gift_reward_btn,
}
