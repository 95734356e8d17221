/*
 * Displays a Currency as a sprite chosen by the currency plus its formatted value as text.
 */
using UnityEngine;

public class UIPrice : MonoBehaviour
{
    public tk2dSprite spritePrice;
    public tk2dTextMesh textPrice;
    
    public void SetCurrency(Currency currency)
    {
        spritePrice.SetSprite(currency.GetSpriteName());
        textPrice.text = Currency.FormatValue(currency.value);
    }
}
