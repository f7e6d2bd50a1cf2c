/*
 * Maps a tutorial stage to a scene change. Constructing the class with an integer flag casts it to
 * Tutorial and starts that stage at once, so creating one already triggers a scene load.
 * StoryIntro and all the map, fight, shop and deck stages load "Tutorial_Map", BattleTutorial
 * loads "Tutorial_GameScene2", and MenuTutorial, like any value that is not listed, does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager
{
    private int tutorialFlag;

    public TutorialManager(int flag)
    {
        tutorialFlag = flag;
        // The stage starts inside the constructor, so calling StartTutorial again afterwards
        // changes scene a second time.
        StartTutorial((Tutorial)tutorialFlag);
    }

    public void StartTutorial(Tutorial tutorial)
    {
        switch (tutorial)
        {
            case Tutorial.StoryIntro:
                StartStoryIntro();
                break;
            case Tutorial.MapTutorial1:
                StartMapTutorial();
                break;
            case Tutorial.BattleTutorial:
                StartBattleTutorial();
                break;
            case Tutorial.MapTutorial2:
                StartMapTutorial();
                break;
            case Tutorial.Fights:
                StartMapTutorial();
                break;
            case Tutorial.ShopTutorial:
                StartMapTutorial();
                break;
            case Tutorial.DeckTutorial:
                StartMapTutorial();
                break;
            case Tutorial.MenuTutorial:
                StartMenuTutorial();
                break;
        }
    }

    private void StartStoryIntro()
    {
        all_SceneController.Scenecontroller.ChangeToScene("Tutorial_Map");
    }

    private void StartMapTutorial()
    {

        all_SceneController.Scenecontroller.ChangeToScene("Tutorial_Map");
    }

    private void StartBattleTutorial()
    {
        all_SceneController.Scenecontroller.ChangeToScene("Tutorial_GameScene2");
    }

    private void StartMenuTutorial()
    {
    }
}
