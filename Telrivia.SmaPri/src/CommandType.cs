/*
 * Internal three-value enum: Header, Print and Footer, numbered 0 to 2.
 */
namespace Telrivia.SmaPri
{
	internal enum CommandType
	{
		Header,
		Print,
		Footer
	}
}
