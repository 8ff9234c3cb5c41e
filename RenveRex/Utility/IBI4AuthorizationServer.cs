/*
 * Contract with two connection checks, each reporting success as a boolean.
 */
namespace RenveRex.Utility
{
    public interface IBI4AuthorizationServer
	{
	    bool TestConnection4ErrorMessages();
	    bool TestConnection4License();
	}
}
