// Stand-in for the PlayFab SDK's error codes.
namespace PlayFab
{
	public enum PlayFabErrorCode
	{
		InvalidParams,
		AccountNotFound,
		NotAuthenticated,
		InsufficientFunds
	}
}
