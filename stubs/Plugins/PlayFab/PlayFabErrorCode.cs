// Stand-in for the PlayFab SDK's error codes.
namespace PlayFab
{
	public enum PlayFabErrorCode
	{
		Unknown,
		Success,
		InvalidParams,
		AccountNotFound,
		NotAuthenticated,
		InsufficientFunds
	}
}
