using UnityEngine;

/// <summary>
/// The match HUD window that GameManager.StartGame opens; its children (MHPBar, MUserInfoBar,
/// MUITurnTips, MUIKillTips, MCoinBar) do their own work, this only marks the window's root.
/// </summary>
public class MUIGameMain : MonoBehaviour
{
}
