/*
 * Exposes the AudioManager singleton to Lua as flat static methods, each fetching
 * MonoSingleton<AudioManager>.Singleton() on every call and forwarding its arguments. Background
 * music can be started by path, AssetID or AudioItem. Effects can be played without a place, at a
 * world position, or on a Transform named by a LuaObjectPool handle. The WithPlayer variants
 * return the AudioPlayer that AudioManager hands back.
 */
using UnityEngine;
using Nirvana;
using WelveZo;
using LuaInterface;

namespace CALNORIX
{
public class AudioManagerToLua {

	public static void SetBgFlag(int flag)
    {
        // Lua sends the flag as an int, which intToBool turns into the bool AudioManager takes;
        // SetEffectFlag does the same for effects.
        MonoSingleton<AudioManager>.Singleton().SetBgFlag(ToLuaAccelerator.intToBool(flag));
    }


	public static void SetEffectFlag(int flag)
    {
        MonoSingleton<AudioManager>.Singleton().SetEffectFlag(ToLuaAccelerator.intToBool(flag));
    }

	public static void StopBg()
    {
        MonoSingleton<AudioManager>.Singleton().StopBg();
    }
	public static void PlayBgByPath(string path)
    {
        MonoSingleton<AudioManager>.Singleton().PlayBg(path);
    }
	public static void PlayBgByAssetId(AssetID assetId)
    {
        MonoSingleton<AudioManager>.Singleton().PlayBg(assetId);
    }

	public static void PlayBgByAudioItem(AudioItem audioItem)
    {
        MonoSingleton<AudioManager>.Singleton().PlayBg(audioItem);
    }

	public static void PlayEffectByPath(string path)
    {
        MonoSingleton<AudioManager>.Singleton().PlayEffect(path);
    }

	public static void PlayEffectByAudioItem(AudioItem item)
    {
        // Discards the AudioPlayer returned by the WithPlayer variant, so a Lua caller that needs
        // to control the sound afterwards has to call that variant instead.
        PlayEffectByAudioItemWithPlayer(item);
    }

	public static AudioPlayer PlayEffectByAudioItemWithPlayer(AudioItem item)
    {
        return MonoSingleton<AudioManager>.Singleton().PlayEffect(item);
    }

	public static void PlayEffectByAssetId(AssetID assetID)
    {
        MonoSingleton<AudioManager>.Singleton().PlayEffect(assetID);
    }

	public static void PlayPosEffectByAudioItem(AudioItem item, Vector3 position)
    {
        PlayPosEffectByAudioItemWithPlayer(item, position);
    }

	public static AudioPlayer PlayPosEffectByAudioItemWithPlayer(AudioItem item, Vector3 position)
    {
        return MonoSingleton<AudioManager>.Singleton().PlayEffect(item, position);
    }

	public static void PlayPosEffectByAssetId(AssetID assetID, Vector3 position)
    {
        MonoSingleton<AudioManager>.Singleton().PlayEffect(assetID, position);
    }

	public static void PlayTransEffectByAudioItem(AudioItem item, int posObj)
    {
        PlayTransEffectByAudioItemWithPlayer(item, posObj);
    }

	public static AudioPlayer PlayTransEffectByAudioItemWithPlayer(AudioItem item, int posObj)
    {
        // posObj is a LuaObjectPool handle, and the Transform it resolves to is passed to
        // AudioManager in place of a position.
        Transform tran = LuaObjectPool.singleton().GetTransform(posObj);
        return MonoSingleton<AudioManager>.Singleton().PlayEffect(item, tran);
    }

	public static void PlayTransEffectByAssetId(AssetID assetID, int posObj)
    {
        Transform tran = LuaObjectPool.singleton().GetTransform(posObj);
        MonoSingleton<AudioManager>.Singleton().PlayEffect(assetID, tran);
    }
}
}
