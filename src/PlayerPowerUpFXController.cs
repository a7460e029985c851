/*
 * Keeps a registry of playable power-up effects keyed by name and plays them at the position of
 * the player held in the given PlayerVariable. Each entry counts starts not yet matched by stops,
 * so overlapping uses of one power-up keep a single effect running until the last use ends.
 */
using System.Dynamic;
using Collections.Map;
using Functional.Maybe;
using UnityEngine;


public class PlayerPowerUpFXController
    
{
    public class PowerUpEffectData
    {
        public _TheGame.Scripts.FX.IPlayableEffect PlayableEffect { get; private set; }
        public int TimesPlaying { get; private set; }
        public PowerUpEffectData(_TheGame.Scripts.FX.IPlayableEffect effect)
        {
            TimesPlaying = 0;
            PlayableEffect = effect;
		
        }

        public void IncrementTimes()
        {
            TimesPlaying++;
        }
        
        public void DecrementTimes()
        {
            TimesPlaying--;
        }

        public void ResetPlayingCounter()
        {
            TimesPlaying = 0;
        }
    }
    
    /// <summary>
    /// Maps each name to its effect and play counter; getEffect returns Maybe, so an unknown name
    /// gives an absent value.
    /// </summary>
    private Map<string, PowerUpEffectData> map = Map.Empty<string,PowerUpEffectData>();
    private _TheGame.Scripts.PlayerVariable player;

    public PlayerPowerUpFXController(_TheGame.Scripts.PlayerVariable player)
    {
        this.player = player;
    }

    public void registerPowerUp(string name, _TheGame.Scripts.FX.IPlayableEffect effect)
    {
        // A second registration under an existing name is ignored, which keeps the first effect
        // and its counter.
        if (map.ContainsKey(name)) return;
        map.Put(name, new PowerUpEffectData(effect));
    }
    
    public void startPowerUp(string powerUpName)
    {
		getEffect(powerUpName).Do(powerUpData =>
			{
				powerUpData.PlayableEffect.PlayEffect(player.Value.transform.position);
				powerUpData.IncrementTimes();
			})
			.DoWhenAbsent(() => Debug.Log("No se encontró el efecto:"+powerUpName));
    }
    
    public void StopPowerUp(string powerUpName)
    {
		getEffect(powerUpName).Do(powerUpData =>
		{
			if (powerUpData != null)
			{
				powerUpData.DecrementTimes();
				// Example: two starts and one stop leave the count at 1, so the effect keeps
				// playing; the second stop brings it to 0 and stops it.
				if (powerUpData.TimesPlaying == 0)
				{
					powerUpData.PlayableEffect.StopEffect();
				}
			}
		});
	}
    

    private Maybe<PowerUpEffectData> getEffect(string powerUpName)
    {
        return map.Get(powerUpName);
    }

    internal bool HasPowerUp(string name)
    {
        return this.map.ContainsKey(name);
    }
}
