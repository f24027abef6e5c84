/*
 * Holds one static byte array field tagged with the LuaByteBuffer attribute.
 */
using LuaInterface;
public static class TestProtol
{

	[LuaInterface.LuaByteBuffer]
	 public static byte[] data ;

}
