/* Stand-in for the Wwise sound engine's native library: the entry points that the SWIG wrappers in
   src/ (AkSoundEnginePINVOKE) import. Each new_ makes a zeroed struct, each delete_ frees it, the
   _Get functions answer their memory pool's id, and the getters read a struct's flag. */
#include <stdint.h>
#include <stdlib.h>

typedef struct { int32_t poolId; } ArrayPool;
typedef struct { int32_t bEnterInterruption; } AudioInterruptionCallbackInfo;
typedef struct { int32_t bOtherAudioPlaying; } AudioSourceChangeCallbackInfo;

enum { DEFAULT_POOL = 1, LENGINE_DEFAULT_POOL = 2 };

int32_t CSharp__ArrayPoolDefault_Get(void) { return DEFAULT_POOL; }
void *CSharp_new__ArrayPoolDefault(void) { return calloc(1, sizeof(ArrayPool)); }
void CSharp_delete__ArrayPoolDefault(void *p) { free(p); }

int32_t CSharp__ArrayPoolLEngineDefault_Get(void) { return LENGINE_DEFAULT_POOL; }
void *CSharp_new__ArrayPoolLEngineDefault(void) { return calloc(1, sizeof(ArrayPool)); }
void CSharp_delete__ArrayPoolLEngineDefault(void *p) { free(p); }

void *CSharp_new_AkAudioInterruptionCallbackInfo(void) { return calloc(1, sizeof(AudioInterruptionCallbackInfo)); }
void CSharp_delete_AkAudioInterruptionCallbackInfo(void *p) { free(p); }
int32_t CSharp_AkAudioInterruptionCallbackInfo_bEnterInterruption_get(void *p)
{
    return p ? ((AudioInterruptionCallbackInfo *)p)->bEnterInterruption : 0;
}

void *CSharp_new_AkAudioSourceChangeCallbackInfo(void) { return calloc(1, sizeof(AudioSourceChangeCallbackInfo)); }
void CSharp_delete_AkAudioSourceChangeCallbackInfo(void *p) { free(p); }
int32_t CSharp_AkAudioSourceChangeCallbackInfo_bOtherAudioPlaying_get(void *p)
{
    return p ? ((AudioSourceChangeCallbackInfo *)p)->bOtherAudioPlaying : 0;
}
