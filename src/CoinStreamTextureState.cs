/// <summary>
/// Cells of the coin stream texture, left to right: state N is at U offset N/4.
/// </summary>
public enum CoinStreamTextureState
{
	Disabled,
	Enabled,
	Red,
	Fail,
}
