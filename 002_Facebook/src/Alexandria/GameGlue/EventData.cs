/*
 * Base type for event payloads. BoxedValue stores one int, float, byte or bool in the same bytes
 * at offset 0, and Type at offset 4 records which of them was written.
 */
using System.Runtime.InteropServices;

namespace Alexandria.GameGlue
{
  public abstract class EventData
  {
    protected EventData() { }

    [StructLayout(LayoutKind.Explicit)]
    public class BoxedValue
    {
      [FieldOffset(0)]
      public int IntValue;
      [FieldOffset(0)]
      public float FloatValue;
      [FieldOffset(0)]
      public byte ByteValue;
      [FieldOffset(0)]
      public bool BoolValue;
      [FieldOffset(4)]
      public eBoxedValueType Type;
    }

    public enum eBoxedValueType : byte
    {
      IntType,
      FloatType,
      BoolType,
      ByteType,
    }
  }
}
