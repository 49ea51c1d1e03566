/*
 * Shows the mission-start canvas on Start and hides it 1.3 seconds later. Also hides HUD slots
 * past the hero count and shows the leader marker only on the lead hero's slot, skipping slots
 * that lack one.
 */
using UnityEngine;

public class GuiBattleController : Talsaren.Singleton<GuiBattleController> {
    public GameObject missionStartCanvas;
    public GameObject[] charHudArray;

    private void Start() {
        ShowMissionStart();
    }

    public void ShowMissionStart() {
        missionStartCanvas.SetActive(true);
        // Invoke finds the method by name, so renaming HideMissionStart breaks the hide.
        Invoke("HideMissionStart", 1.3f);
    }

    public void HideMissionStart() {
        missionStartCanvas.SetActive(false);
    }

    public void InitPlayerHud(int numPlayer) {
        for (var i = 0; i < charHudArray.Length; ++i) {
            if (i >= numPlayer) {
                charHudArray[i].SetActive(false);
            }
        }
    }

    public void SetMainHero(int index) {
        for (var i = 0; i < charHudArray.Length; ++i) {
            var leaderGo = charHudArray[i].transform.FindChild("HUD BG Leader");
            if (leaderGo != null) {
                leaderGo.gameObject.SetActive(i == index);
            }
        }
    }
}
