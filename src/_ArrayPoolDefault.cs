/*
 * Wraps a native pool object behind a pointer. The public constructor allocates and owns it, and
 * Dispose deletes it only when owned, then zeroes the pointer so later calls do nothing. The
 * static Get returns an integer straight from the native side and needs no instance.
 */
using System;

#pragma warning disable 1591

public class _ArrayPoolDefault : IDisposable {
  private IntPtr swigCPtr;
  protected bool swigCMemOwn;

  internal _ArrayPoolDefault(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = cPtr;
  }

  public _ArrayPoolDefault() : this(AkSoundEnginePINVOKE.CSharp_new__ArrayPoolDefault(), true) {
  }

  /// <summary>
  /// A null wrapper maps to the zero pointer.
  /// </summary>
  internal static IntPtr getCPtr(_ArrayPoolDefault obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~_ArrayPoolDefault() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          AkSoundEnginePINVOKE.CSharp_delete__ArrayPoolDefault(swigCPtr);
        }
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
    }
  }

  public static int Get() {
    int ret = AkSoundEnginePINVOKE.CSharp__ArrayPoolDefault_Get();
    return ret;
  }
}
