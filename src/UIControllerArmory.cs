/*
 * Maps each equipment button handler to one call on uiControllerNavigation through
 * NavigateToEquipment. Navigating to or from the window changes nothing, so no state carries
 * between visits. uiControllerNavigation must be assigned before any handler runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the equipment types. Each opens its type at the Wooden level on the equipment window.
/// </summary>
public class UIControllerArmory : UIControllerBase
{
    public UIControllerNavigation uiControllerNavigation;

    public override void OnNavigatedTo(Dictionary<string, object> args)
    {
    }

    public override void OnNavigatedFrom()
    {
    }

    public void OnSwordSelected()
    {
        NavigateToEquipment(EquipmentType.Sword);
    }

    public void OnAxeSelected()
    {
        NavigateToEquipment(EquipmentType.Axe);
    }

    public void OnBucklerSelected()
    {
        NavigateToEquipment(EquipmentType.Buckler);
    }

    public void OnClubSelected()
    {
        NavigateToEquipment(EquipmentType.Club);
    }

    public void OnDoubleAxeSelected()
    {
        NavigateToEquipment(EquipmentType.DoubleAxe);
    }

    public void OnSquareShieldSelected()
    {
        NavigateToEquipment(EquipmentType.SquareShield);
    }

    public void OnHammerSelected()
    {
        NavigateToEquipment(EquipmentType.Hammer);
    }

    public void OnMaceAxeSelected()
    {
        NavigateToEquipment(EquipmentType.MaceAxe);
    }

    public void OnKiteShieldSelected()
    {
        NavigateToEquipment(EquipmentType.KiteShield);
    }

    private void NavigateToEquipment(EquipmentType type)
    {
        // The level argument is fixed, so the window opens at the same level whatever was viewed
        // before; a null uiControllerNavigation throws here.
        uiControllerNavigation.GoToEquipment(type, EquipmentLevel.Wooden);
    }
}
