using UnityEngine;

// contains info about who damaged a player, and with what
public class DamageInfo
{
    public enum DAMAGE_TYPE
    {
        SHOT,
        SPIKES,
        IMPACT,
        EXPLOSION,
        DEATH_VOLUME,
        TEACHER,
        COMPLIMENT,
        INSULT,
        WORD_COMPLIMENT
    };

    public int damageAmount;
    public DAMAGE_TYPE damageType;
    public GameObject instigator;
    public GameObject damageObj;

    public static DamageInfo staticThis;

    // do this because we are calling it about 1000 times a second. 
    // just return the struct info
    public static DamageInfo GetDamageInfo(int newAmount, DAMAGE_TYPE newType,
        GameObject newInstigator, GameObject newDamageObj)
    {
        // One shared instance, overwritten on every call. Callers must read the fields before the
        // next call and must not keep the reference.
        if(staticThis == null)
        {
            staticThis = new DamageInfo();
        }

        staticThis.damageAmount = newAmount;
        staticThis.damageType = newType;
        staticThis.instigator = newInstigator;
        staticThis.damageObj = newDamageObj;

        return staticThis;
    }
}
