/*
 * Wraps a native audio-source-change callback record, held behind a pointer, and reads its
 * other-audio-playing flag through a native getter. The public constructor allocates and owns the
 * native object. The internal constructor adopts a pointer with the ownership the caller chooses.
 */
using System;

#pragma warning disable 1591

public class AkAudioSourceChangeCallbackInfo : IDisposable {
  private IntPtr swigCPtr;
  protected bool swigCMemOwn;

  internal AkAudioSourceChangeCallbackInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = cPtr;
  }

  public AkAudioSourceChangeCallbackInfo() : this(AkSoundEnginePINVOKE.CSharp_new_AkAudioSourceChangeCallbackInfo(), true) {
  }

  /// <summary>
  /// A null wrapper maps to the zero pointer.
  /// </summary>
  internal static IntPtr getCPtr(AkAudioSourceChangeCallbackInfo obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~AkAudioSourceChangeCallbackInfo() {
    Dispose();
  }

  /// <summary>
  /// The native object is deleted only if owned, with ownership cleared first. Zeroing the pointer
  /// afterwards makes repeated Dispose calls, including the one from the finalizer, harmless.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          AkSoundEnginePINVOKE.CSharp_delete_AkAudioSourceChangeCallbackInfo(swigCPtr);
        }
        swigCPtr = IntPtr.Zero;
      }
      GC.SuppressFinalize(this);
    }
  }

  public bool bOtherAudioPlaying {
    get {
      bool ret = AkSoundEnginePINVOKE.CSharp_AkAudioSourceChangeCallbackInfo_bOtherAudioPlaying_get(swigCPtr);
      return ret;
    }
  }
}
