/*
 * Builds the scripted tutorial sequence for a level. LoadFUI(Level) compares the level ID against
 * a fixed set of IDs, and for a match it assembles an array of FUIStage objects. Each stage pairs
 * the scene objects to show (localized text, the granny character, arrows, phantom copies of
 * items, highlighted 2D controls) with the action that ends it: a button press, a drag to a point,
 * or a completion check on a component. The stages are wrapped in an FUI, stored as the loader's
 * current FUI and returned. Private helpers supply positions shifted by a FUITextOffset, a granny
 * offset scaled by screen aspect, new phantom instances from Resources, and one cached granny
 * instance shared by every stage.
 */
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Extends FUILoader with per-level tutorials. The parameterless LoadFUI override only defers to
/// the base class, and all level-specific building happens in the LoadFUI(Level) overload.
/// </summary>
public class FUILoaderLevel : FUILoader
{
	/// <summary>
	/// Selects a horizontal shift for the text box and the next button. _GetOffsetForLevel turns it
	/// into a vector: Left adds 4 on x, Right subtracts 6.5 on x, and Center leaves the default
	/// position as it is.
	/// </summary>
	private enum FUITextOffset
	{
		Left = 0x0,
		Right = 0x1,
		Center = 0x2,
	}

	/// <summary>
	/// Animation names passed to FUIObject3DPerson. The two granny clips are chosen per stage. The
	/// fade names are passed only on the first stage (fade-in) or the last stage (fade-out) of a
	/// multi-stage granny sequence, and string.Empty goes in the unused slot.
	/// </summary>
	private const string GRANNY_FUI_ANIMATION_NAME = "fui";
	private const string GRANNY_FUI_STAY_ANIMATION_NAME = "fui2";
	private const string FADE_IN_ANIMATION_NAME = "GrannyFadeIn";
	private const string FADE_OUT_ANIMATION_NAME = "GrannyFadeOut";
	/// <summary>
	/// Cached by _GetGrannyInstance so that every stage built by this loader reuses one granny
	/// object instead of spawning a copy per stage.
	/// </summary>
	private GameObject _grannyInstance;
	/// <summary>
	/// Overwritten with lvl.GetGlobalNum() on each LoadFUI(Level) call that passes the debug and
	/// completion checks, before any stage is built.
	/// </summary>
	private int _levelGlobalNum = 0x0;

	public FUILoaderLevel()
	{
	}
	/// <summary>
	/// Adds nothing to the base implementation. The level-specific stages come only from the Level
	/// overload below.
	/// </summary>
	public override void LoadFUI() {
        base.LoadFUI();
    }
	
	/// <summary>
	/// Returns an FUI only when the level's tutorial is not yet completed and one of the ID blocks
	/// below produced at least one stage. Otherwise it returns null. The ID checks are separate
	/// ifs, not else-ifs, so if two of them ever matched the same ID, the later block's assignment
	/// to stages would replace the earlier one.
	/// </summary>
	public FUI LoadFUI(Level lvl)
	{
        // In debug mode no tutorial is built at all, not even the progress check runs, and the
        // caller receives null.
        if (isDebug)
        {
            return null;
        }
		// Levels whose FUI is already recorded as completed skip every scene lookup and
		// instantiation below and fall through to the final return null.
		if(!ProgressUtil.Instance.IsLevelFUICompleted(lvl))
		{
			FUIStage[] stages = null;			
		    // Reset for every qualifying call. No code in this class reads the value back, so it
		    // is available to the rest of the loader.
		    _levelGlobalNum = lvl.GetGlobalNum();


            
            #region[Level 1-1]

            // Level 1_1 runs three stages in order: an intro with a next button, a drag of phantom
            // item 15 to its target, and a final press on the start-game button.
            if ("1_1".Equals(lvl.ID))
            {

                FUIStage stage_1 = new FUIStage();
                // The next button is positioned through FUIObject3D first, and only its gameObject
                // is handed to FUIActionButton. This way the same object both appears at the
                // computed spot and serves as the click target, here at the default centre (-7,
                // 10.5, -1).
                stage_1.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Center), true).gameObject);
                // The granny enters here with the fade-in clip, while later stages pass
                // string.Empty for fade-in. Her explicit offset (-6, 0, 0) is used instead of the
                // aspect-based default, and the later stages pass default(Vector3).
                stage_1.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_1.1","FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, FADE_IN_ANIMATION_NAME, string.Empty, true, new Vector3(-6F, 0F, 0F))
                };
                // The second stage adds a phantom copy of item 15, placed where the player must
                // drop the real item. The drag action below uses the same coordinates.
                FUIStage stage_2 = new FUIStage();
                stage_2.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_1.2" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, string.Empty, string.Empty, true , default(Vector3)),
                new FUIPhantom(_GetPhantomInstance(15), new Vector3(-14.25F, 7.43F, 0F), Quaternion.identity, false )
                };
                // Completes when item 15 is dragged to within what is presumably a 1.75 radius of
                // (-14.25, 7.43, 0). The arrow sits 4 units higher on y, at 11.43, above the
                // target. The same +4 y spacing is used for every drag arrow in this method.
                stage_2.fuiAction = new FUIActionDrag(15, new Vector3(-14.25F, 7.43F, 0F), 1.75F, new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-14.25F, 11.43F, 0F) , true ), this);
                FUIStage stage_3 = new FUIStage();
                // Fetched by its scene name, so the object must already exist when the FUI is
                // built. It is used both as a highlighted 2D object and as the button that ends
                // the stage.
                GameObject fui_next2 = GameObject.Find("Button Start Game");
                stage_3.fuiObjects = new FUIObject[] {
                new FUIObject2D(fui_next2),
                new FUIObject3DText(FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_1.3" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, string.Empty, FADE_OUT_ANIMATION_NAME, false, default(Vector3)) };
                // The same start-game object ends the tutorial, and the granny leaves in this
                // stage through the fade-out clip.
                stage_3.fuiAction = new FUIActionButton(fui_next2);
                stages = new FUIStage[] { stage_1, stage_2, stage_3 };
            }

            #endregion
            #region[Level 1-2]

            // Level 1_2 teaches dragging, then the next button, and then rotating the placed item
            // with the control circle.
            if ("1_2".Equals(lvl.ID))
            {
                // One phantom instance is created and reused by all three stages, so the same
                // object keeps its identity while only its listed pose changes.
                GameObject phantom_15 = _GetPhantomInstance(15);
                FUIStage stage_1 = new FUIStage();
                stage_1.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get( "level.1_2.1", "FUI_2" )     ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, FADE_IN_ANIMATION_NAME, string.Empty, true, new Vector3(-6F, 0F, 0F)),
                new FUIPhantom(phantom_15, new Vector3(-10.9F, 11.95F, 0F), Quaternion.identity , true )
                };
                // Same drag pattern as in 1_1: target (-10.9, 11.95, 0), radius 1.75, and the
                // arrow 4 units above at y 15.95.
                stage_1.fuiAction = new FUIActionDrag(15, new Vector3(-10.9F, 11.95F, 0F), 1.75F, new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-10.9F, 15.95F, 0F) , true ), this);
                FUIStage stage_2 = new FUIStage();
                stage_2.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get( "level.1_2.2", "FUI_2" )     ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, string.Empty, string.Empty, true , default(Vector3)),
                new FUIPhantom(phantom_15, new Vector3(-10.9F, 11.95F, 0F), Quaternion.identity, true )
                };
                // The Left offset moves the button x from -7 to -3, matching the text box, which
                // also uses Left and sits at (-3, 15, -1).
                stage_2.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Left), true).gameObject);
                FUIStage stage_3 = new FUIStage();
                // The control circle is reached through a fixed child path,
                // PanelControlCircle/BallRot/SpriteBall. A null from any of these Find calls stops
                // the build with an exception, so the whole hierarchy must be present.
                MovObjControlCircle movObjControlCircle = GameObject.Find("PanelControlCircle").transform.Find("BallRot").Find("SpriteBall").GetComponent<MovObjControlCircle>();
                stage_3.fuiObjects = new FUIObject[] {
                new FUIObject2D( movObjControlCircle.gameObject ),
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get( "level.1_2.3", "FUI_2" )     ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, string.Empty, FADE_OUT_ANIMATION_NAME, false, default(Vector3)),
                new FUIPhantom(phantom_15, new Vector3(-10.9F, 11.95F, 0F), Quaternion.Euler(0F, 0F, 30F ) , false )
                };
                // Created before the OnEnterStage handler so that the lambda can capture this
                // instance and redirect its gameObject once the stage starts.
                FUIActionSimple action = new FUIActionSimple(null, movObjControlCircle);
                // The stage counts as done once the last selected item has any non-zero z
                // rotation. A single rotation step in either direction satisfies it.
                action.IsComplete = new CheckCompleteSimple((sender, e) => MovableObjectScript.LastSelected.transform.rotation.eulerAngles.z != 0F);
                stage_3.fuiAction = action;
                // Runs when the stage begins, not when it is built. The item the player dropped in
                // stage 1 exists only then. The handler reselects it, makes it the action's target
                // and allows click-and-drag on it.
                stage_3.OnEnterStage += (object sender, BaseEventsArgs e) =>
                {
                    SelectManager.GetInstance().Selected = MovableObjectScript.LastSelected;
                    action.gameObject = MovableObjectScript.LastOccupied;
                    MovableObjectScript.LastOccupied.GetComponent<MovableObjectScript>().movObjEnabledActions = MovObjEnabledActions.ClickAndDrag;
                };
                // Set together with the reselection above, so that the item chosen on entry stays
                // selected while the rotation check runs.
                stage_3.disableResetSelected = true;
                stages = new FUIStage[] { stage_1, stage_2, stage_3 };
            }

            #endregion
            #region[Level 1-3]
            // Level 1_3 first waits on the CatDoor, with dragging, buttons and cat dreaming left
            // enabled, and then shows a speed-up message.
            if ("1_3".Equals(lvl.ID))
            {

                FUIStage stage_1 = new FUIStage();
                // These flags are switched off so that the player can play normally during this
                // stage, which shows no FUI objects of its own.
                stage_1.disableButtonsAuto = false;
                stage_1.disableDrag = false;
                stage_1.disableCatDreaming = false;
                // Completion depends on the first CatDoor found in the scene. If there is none,
                // the as cast yields null and that null is passed as the target.
                stage_1.fuiAction = new FUIActionSimple(null, FindObjectOfType(typeof(CatDoor)) as CatDoor);
                // This stage's action is deliberately left unset here and is filled in by the
                // OnEnterStage handler below.
                FUIStage stageSpeedUp = new FUIStage();


                stageSpeedUp.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.speed_up.1" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                // RoomCatsController.CurrentR is read at stage entry rather than at build time, so
                // the action targets whichever room controller is current when the stage actually
                // starts.
                stageSpeedUp.OnEnterStage += (object sender, BaseEventsArgs e) =>
                {
					RoomCatsController cats = RoomCatsController.CurrentR;
                    stageSpeedUp.fuiAction = new FUIActionSimple(null, cats);
                };
                // The door stage has to come first, because the speed-up stage only gets its
                // action once it is entered.
                stages = new FUIStage[] { stage_1, stageSpeedUp };
            }
            #endregion
            #region[Level 1-4]
            // Level 1_4 repeats the CatDoor wait and then highlights the speed-up button until it
            // is pressed.
            if ("1_4".Equals(lvl.ID))
            {
                FUIStage stage_1 = new FUIStage();
                stage_1.disableButtonsAuto = false;
                stage_1.disableDrag = false;
                stage_1.disableCatDreaming = false;
                stage_1.fuiAction = new FUIActionSimple(null, FindObjectOfType(typeof(CatDoor)) as CatDoor);

                FUIStage stage_2 = new FUIStage();
                // As with the other Find calls, the button must be in the scene under this exact
                // name when the FUI is built.
                GameObject SpeedUpButton = GameObject.Find("Image Button Test Speed Up");
                stage_2.fuiObjects = new FUIObject[] {
                    new FUIObject2D(SpeedUpButton),
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.speed_up.2" ,"FUI_2") ),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation()) };

                // The highlighted button is also the click target that ends the stage.
                stage_2.fuiAction = new FUIActionButton(SpeedUpButton);

                stages = new FUIStage[] { stage_1, stage_2 };
            }
            #endregion
            
            #region[Show Shop]
            // The shop tutorial level is identified by a constant converted to a string for
            // comparison with lvl.ID.
            if(Convert.ToString( SHOP_FUI_LEVEL_ID ).Equals(lvl.ID) )
			{
                // The shop stage is built only while the tutorial accessory is not yet selectable.
                // If it already is, stages stays as set by the blocks above and is usually null,
                // so no FUI is returned.
                if (!CatCustomizationKit.Instance.FUIAccessory.Selectable())
                {
                    FUIStage shop_stage1 = new FUIStage();
                    // The cost is read once, when the stage is built, and inserted into the
                    // localized message below.
                    int fui_accessories_cost = CatCustomizationKit.Instance.FUIAccessory.GetInternalCost(false);
                    GameObject fui_next = GameObject.Find("SHOP");
                    // The text joins two localized strings with a space. The second string is a
                    // format pattern that receives the cost, so a cost of 30 would fill its first
                    // placeholder with 30.
                    shop_stage1.fuiObjects = new FUIObject[] { new FUIObject2D(fui_next),
                                                                new FUIObject3DText(FindObjectByName("fui_text"),
                                                                                    _GetDefaultFUITextPosition(FUITextOffset.Center),
                                                                                    Language.Get("shop.0.0", "FUI_2") +  " " + string.Format(Language.Get("shop.0.stars", "FUI_2"), fui_accessories_cost) ),
                                                                  new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false, _GetGrannyOffsetForDefaultAnimation()) };
                    shop_stage1.fuiAction = new FUIActionButton(fui_next);
                    stages = new FUIStage[] { shop_stage1 };
                }
			}
			#endregion

            #region Level 1_6
            // Level 1_6 optionally opens the editor on cat models, and then always shows a hint
            // with an arrow.
            if ("1_6".Equals(lvl.ID))
            {
                FUIStage stageEditor = new FUIStage();
                // Looked up by window name. Both the action and the enter and exit handlers below
                // use this same instance.
                PanelBase editorSystem = GUIManager.Instance.GetWindow("EditorSystem");

                // Completion is tied to the editor window and the name OnEnable, which is passed
                // as a string.
                stageEditor.fuiAction = new FUIActionSimpleNew(null, editorSystem, "OnEnable");
                stageEditor.fuiObjects = new FUIObject[0] { };
                // On entry, the involvement window opens filtered to CatModel entries and the
                // editor begins generating events. The exit handler turns these events off again,
                // so they run only while this stage is active.
                stageEditor.OnEnterStage += delegate
                {
                    EditorSwither editorSwitcher = FindObjectOfType<EditorSwither>();
                    editorSwitcher.OpenInvolvementWindow(x => x is CatModel, false);
                    editorSystem.generateEvents = true;
                };
                // Pairs with the enter handler, so the editor stops producing events once the
                // stage ends, whether it ends by completion or otherwise.
                stageEditor.OnExitStage += delegate
                {
                    editorSystem.generateEvents = false;
                };
                stageEditor.disableButtonsAuto = false;

                FUIStage next = new FUIStage();



                next.fuiObjects = new FUIObject[] {
                  new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_6" ,"FUI_2") ),
                  new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false, _GetGrannyOffsetForDefaultAnimation()),
                   new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-17.5f, 9f, 0), true)
                };
                next.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(), true).gameObject);

                // True when the customization kit holds at least one entry that is a CatModel and
                // is not selectable. The whole collection is scanned on every call.
                bool check = CatCustomizationKit.Instance.Where(item => (!item.Value.Selectable() && item.Value is CatModel)).Count() > 0;

                // With no such model, the editor stage is skipped and only the hint stage remains,
                // so the tutorial never sends the player into an editor with nothing to pick.
                if (check)
                {
                    stages = new FUIStage[] { stageEditor, next };
                }else
                {
                    stages = new FUIStage[] { next };
                }
            }

            #endregion

            #region Level 1_7
            // Level 1_7 shows a single hint with a left arrow and the default next button at (-7,
            // 10.5, -1).
            if ("1_7".Equals(lvl.ID))
            {
                
                FUIStage next = new FUIStage();


                next.fuiObjects = new FUIObject[] {
                  new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_7" ,"FUI_2") ),
                  new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false, _GetGrannyOffsetForDefaultAnimation()),
                   new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-17.45f, 9.71f, 0), true)
                };
                next.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(), true).gameObject);

                stages = new FUIStage[] { next};
            }
            #endregion
            #region[Level 1-8]
            // Level 1_8 has the drag step and the rotation step of 1_2 without the middle
            // next-button stage, using phantom item 43.
            if ("1_8".Equals(lvl.ID))
            {
                // This one instance appears in both stages, rotated 175 degrees about z, so the
                // player sees the final orientation.
                GameObject phantom_43 = _GetPhantomInstance(43);
                FUIStage stage_1 = new FUIStage();
                stage_1.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_8.1" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, FADE_IN_ANIMATION_NAME, string.Empty, true, new Vector3(-6F, 0F, 0F)),
                new FUIPhantom(phantom_43, new Vector3(-11.94F, 6.89F, 0F), Quaternion.Euler(0F, 0F, 175F ) , true )
                };

                // The target is (-11.94, 6.89, 0) and the arrow sits 4 units higher, at y 10.89.
                stage_1.fuiAction = new FUIActionDrag(43, new Vector3(-11.94F, 6.89F, 0F), 1.75F, new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-11.94F, 10.89F, 0F) , true ), this);
                FUIStage stage_2 = new FUIStage();
                // Same fixed hierarchy path to the control circle as in 1_2. Any missing link
                // throws while the FUI is being built.
                MovObjControlCircle movObjControlCircle = GameObject.Find("PanelControlCircle").transform.Find("BallRot").Find("SpriteBall").GetComponent<MovObjControlCircle>();
                stage_2.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_8.2" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, string.Empty, FADE_OUT_ANIMATION_NAME, false, default(Vector3)),
                new FUIPhantom(phantom_43, new Vector3(-11.94F, 6.89F, 0F), Quaternion.Euler(0F, 0F, 175F ) , false )
                };
                FUIActionSimple action = new FUIActionSimple(null, movObjControlCircle);
                // Same check as in 1_2: any non-zero z rotation of the last selected item
                // completes the stage.
                action.IsComplete = new CheckCompleteSimple(( sender, e ) => MovableObjectScript.LastSelected.transform.rotation.eulerAngles.z != 0F );
                stage_2.fuiAction = action;
                stage_2.disableResetSelected = true;
                stage_2.OnEnterStage += (object sender, BaseEventsArgs e) =>
                {
                    SelectManager.GetInstance().Selected = MovableObjectScript.LastSelected;
                    action.gameObject = MovableObjectScript.LastOccupied;
                    MovableObjectScript.LastOccupied.GetComponent<MovableObjectScript>().movObjEnabledActions = MovObjEnabledActions.ClickAndDrag;
                };
                stages = new FUIStage[] { stage_1, stage_2 };
            }
            #endregion

            #region [Level 1-9]
            // Level 1_9 is a single drag stage for item 321. The target and the arrow share z =
            // -0.75, while most other levels use z = 0.
            if ("1_9".Equals(lvl.ID))
            {
                FUIStage one = new FUIStage();
                one.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_9" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation()),
                new FUIPhantom(_GetPhantomInstance(321), new Vector3(-11F, 6.69F, -0.75F), Quaternion.identity, false ),
                };
                // The arrow is at y 10.69, which is the target y 6.69 plus 4.
                one.fuiAction = new FUIActionDrag(321, new Vector3(-11F, 6.69F, -0.75F), 1.75F, new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-11F, 10.69F, -0.75F) , true ), this);
                stages = new FUIStage[] { one };
            }
            #endregion
            #region [Level 1-13]
            // Level 1_13 is one hint stage with a down arrow and the default, unshifted next
            // button.
            if ("1_13".Equals(lvl.ID))
            {
                FUIStage arrow_hint = new FUIStage();
                arrow_hint.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_13" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation()),
                new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-18.45f, 8f, 0), true)
                };
                arrow_hint.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(), true).gameObject);
                stages = new FUIStage[] { arrow_hint };
            }
            #endregion

            #region [Level 1-15]
            // Level 1_15 is one hint stage. Both the text and the button use the Left offset, so
            // both sit at x = -3.
            if ("1_15".Equals(lvl.ID))
            {
                FUIStage arrow_hint = new FUIStage();
                arrow_hint.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get("level.1_15" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                // With the Left offset, the button lands at (-3, 10.5, -1).
                arrow_hint.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Left), true).gameObject);
                stages = new FUIStage[] { arrow_hint };
            }
            #endregion

            #region [Level 1-18]
            // Level 1_18 asks for a single drag of item 1 to a spot low in the scene, with the
            // text shifted right to x = -13.5.
            if ("1_18".Equals(lvl.ID))
            {
                GameObject phantom_1 = _GetPhantomInstance(1);

                FUIStage dragShampoo = new FUIStage();
                dragShampoo.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Right), Language.Get("level.1_18" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation()),
                new FUIPhantom(phantom_1, new Vector3(-12.13F, 0.2F, 0F), Quaternion.identity , false )
                };
                // The target y is 0.2, so the arrow sits at y 4.2.
                dragShampoo.fuiAction = new FUIActionDrag(1, new Vector3(-12.13F, 0.2F, 0F), 1.75F, new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-12.13F, 4.2F, 0F) , true ), this);
                stages = new FUIStage[] { dragShampoo };
            }
            #endregion
            #region [Level 1-19]
            // Level 1_19 is a drag and then a rotate for item 1, following the same two-stage
            // pattern as 1_8.
            if ("1_19".Equals(lvl.ID))
            {

                // A new instance separate from the one in 1_18. Each call to _GetPhantomInstance
                // creates a fresh object, even for the same id.
                GameObject FlyingHairbrush = _GetPhantomInstance(1);

                FUIStage stage1 = new FUIStage();
                stage1.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Right), Language.Get("level.1_19.1" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, FADE_IN_ANIMATION_NAME, string.Empty, true, new Vector3(-6F, 0F, 0F)),
                new FUIPhantom(FlyingHairbrush, new Vector3(-5.69f, 7.96f, 0F), Quaternion.identity , true )
                };

                // The target is (-5.69, 7.96, 0) and the arrow is at y 11.96.
                stage1.fuiAction = new FUIActionDrag(1, new Vector3(-5.69f, 7.96f, 0F), 1.75F, new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-5.69f, 11.96f, 0F) , true ), this);
                FUIStage stage2 = new FUIStage();
                MovObjControlCircle movObjControlCircle = GameObject.Find("PanelControlCircle").transform.Find("BallRot").Find("SpriteBall").GetComponent<MovObjControlCircle>();
                stage2.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Right), Language.Get("level.1_19.2" ,"FUI_2") ),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_STAY_ANIMATION_NAME, string.Empty, FADE_OUT_ANIMATION_NAME, false, default(Vector3)),
                new FUIPhantom(FlyingHairbrush, new Vector3(-5.69f, 7.96f, 0F), Quaternion.Euler(0F, 0F, 25F ) , false )
                };
                FUIActionSimple action = new FUIActionSimple(null, movObjControlCircle);
                action.IsComplete = new CheckCompleteSimple((sender, e) => MovableObjectScript.LastSelected.transform.rotation.eulerAngles.z != 0F);
                stage2.fuiAction = action;
                stage2.disableResetSelected = true;
                stage2.OnEnterStage += (sender, e) =>
                {
                    SelectManager.GetInstance().Selected = MovableObjectScript.LastSelected;
                    action.gameObject = MovableObjectScript.LastOccupied;
                    MovableObjectScript.LastOccupied.GetComponent<MovableObjectScript>().movObjEnabledActions = MovObjEnabledActions.ClickAndDrag;
                };
                stages = new FUIStage[] { stage1, stage2 };
            }
            #endregion
            #region [Level 1-23]
            // Level 1_23 shows one hint. Its arrow is pulled forward to z = -1.2, in front of
            // objects at z = 0.
            if ("1_23".Equals(lvl.ID))
            {
                FUIStage stage1 = new FUIStage();
                stage1.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get("level.1_23" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-16.83f, 9, -1.2f), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation()),
                };
                stage1.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Left), true).gameObject);
                stages = new FUIStage[] { stage1 };
            }
            #endregion
            #region[Level 1_32]
            // Level 1_32 shows one centred hint with a down arrow.
            if ("1_32".Equals(lvl.ID))
            {
                FUIStage hint_20 = new FUIStage();
                hint_20.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.1_32" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-14.16f, 4.81f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation()),
                };
                hint_20.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Center), true).gameObject);
                stages = new FUIStage[] { hint_20 };
            }
            #endregion
            #region[Level 1_33]
            if ("1_33".Equals(lvl.ID))
            {
                FUIStage hint_10 = new FUIStage();
                hint_10.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get("level.1_33" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-18.56f, 11.26f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation()),
                };
                hint_10.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Left), true).gameObject);
                stages = new FUIStage[] { hint_10 };
            }
            #endregion
            #region[Level 1 - 38]
            // Level 1_38 points two left arrows at two separate spots within the same stage.
            if ("1_38".Equals(lvl.ID))
            {
                FUIStage stage = new FUIStage();
                stage.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get("level.1_38" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-11.69f, 5.4f, 0), true),
				    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-19.06f, 2.81f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation()),
                };
                stage.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Left), true).gameObject);
                stages = new FUIStage[] { stage };
            }
            #endregion 

            #region[Level 1-39]
            // Level 1_39 uses the Right offset for both the text and the button, which puts them
            // at x = -13.5.
            if("1_39".Equals(lvl.ID))
            {
                FUIStage stage5 = new FUIStage();
                stage5.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Right), Language.Get("level.1_39" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-4.3F, 10.87F, -1.2F), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation()),
                };
                stage5.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Right), true).gameObject);
                stages = new FUIStage[] { stage5 };
            }
            #endregion
            #region[Level 2-2]
            // Level 2_2 shows two left arrows and uses the Left offset.
            if ("2_2".Equals(lvl.ID))
            {
                FUIStage stage = new FUIStage();
                stage.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get("level.2_2" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-18.22f, 13.5F, 0), true),
				    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-10.45f, 9.35f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                stage.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Left), true).gameObject);
                stages = new FUIStage[] { stage };
            }
            #endregion
            #region[Level 2_4]
            // Level 2_4 runs two hint stages in sequence, each ending with a next button shifted
            // right. The granny's boolean argument is true only in the first stage.
            if ("2_4".Equals(lvl.ID))
            {
                FUIStage stage1 = new FUIStage();
                stage1.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Right), Language.Get("level.2_4.1" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-22.3f, 6.93f, 0), true),
                    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-4.98f, 1.45f, 4f), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, true , _GetGrannyOffsetForDefaultAnimation())
                };
                // Both stages create their own FUIObject3D for the shared fui_next object, each at
                // the same Right-shifted position (-13.5, 10.5, -1).
                stage1.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Right), true).gameObject);
                FUIStage stage2 = new FUIStage();
                stage2.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Right), Language.Get("level.2_4.2" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-11.46f, 2.5f, 0), true),
                    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-19.5f, 8, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                stage2.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Right), true).gameObject);
                stages = new FUIStage[] { stage1, stage2 };
            }
            #endregion 
           
               
            #region[Level 2-9]
            // Level 2_9 shows one hint with a single left arrow.
            if ("2_9".Equals(lvl.ID))
            {
                FUIStage stage = new FUIStage();
                stage.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get("level.2_9" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-13.56f, 7.85f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                stage.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Left), true).gameObject);
                stages = new FUIStage[] { stage };
            }
            #endregion 
            #region[Level 2_14]
            // Level 2_14 shows one hint with two down arrows, one of them pushed back to z =
            // 1.875.
            if ("2_14".Equals(lvl.ID))
            {
                FUIStage stage = new FUIStage();
                stage.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.2_14" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-9.71f, 4.27f, 1.875f), true),
                    new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-18.73f, 15.47f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                stage.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Center), true).gameObject);
                stages = new FUIStage[] { stage };
            }
            #endregion 
            #region[Level 2_15]
            if ("2_15".Equals(lvl.ID))
            {
                FUIStage hint_14 = new FUIStage();
                hint_14.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.2_15" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-19.19f, 7.28f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                hint_14.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Center), true).gameObject);
                stages = new FUIStage[] { hint_14 };
            }
            #endregion 
            #region[Level 2_28]
            if ("2_28".Equals(lvl.ID))
            {
                FUIStage stage = new FUIStage();
                stage.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.2_28" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-19.39f, 13.46f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                stage.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Center), true).gameObject);
                stages = new FUIStage[] { stage };
            }
            #endregion 
            #region[Level 2_29]
            if ("2_29".Equals(lvl.ID))
            {
                FUIStage stage = new FUIStage();
                stage.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.2_29" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-18.88f, 9.43f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                stage.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Center), true).gameObject);
                stages = new FUIStage[] { stage };
            }
            #endregion
            #region[Level 2_38]
            if ("2_38".Equals(lvl.ID))
            {
                FUIStage stage = new FUIStage();
                stage.fuiObjects = new FUIObject[] {
                    new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Left), Language.Get("level.2_38" ,"FUI_2") ),
                    new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-13.1f, 12.4f, 0), true),
                    new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                stage.fuiAction = new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Left), true).gameObject);
                stages = new FUIStage[] { stage };
            }
            #endregion 


            #region[Level 3-1]
            // Level 3_1 shows an intro hint, then waits until the ball is stuck, and then blocks
            // the start-game button while waiting until the ball is freed.
            if ("3_1".Equals(lvl.ID))
            {
                FUIStage one = new FUIStage();
                one.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.3_1.1" ,"FUI_2") ),
                new FUIObject3D(FindObjectByName("arrow_left2"), new Vector3(-15.33f, 6.52f, 0), true),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, true , _GetGrannyOffsetForDefaultAnimation())
                };
                one.fuiAction =  new FUIActionButton(new FUIObject3D(FindObjectByName("fui_next"), _GetDefaultFUINextButtonPosition(FUITextOffset.Center), true).gameObject);

                FUIStage two = new FUIStage();

                two.disableButtonsAuto = false;
                two.disableDrag = false;
                two.disableCatDreaming = false;
                // No objects are shown. Play flags stay enabled and the stage waits for the string
                // ball_stick from drag item prefab 51.
                two.fuiAction = new FUIActionSimple(null, DragContainer.Instance.FindDragItemByPrefabId(51), "ball_stick");

                FUIStage three = new FUIStage();

                // Added only to the third stage, so start-game stays unavailable until that
                // stage's ball_free condition completes.
                three.AddDisabledButton(GameObject.Find("Button Start Game").GetComponent<ButtonBase>());
                three.fuiObjects = new FUIObject[] {
                new FUIObject3DText( FindObjectByName("fui_text"), _GetDefaultFUITextPosition(FUITextOffset.Center), Language.Get("level.3_1.2" ,"FUI_2") ),
                new FUIObject3D(FindObjectByName("arrow_down"), new Vector3(-8.67f, 12.23f, -0.8f), true),
                new FUIObject3DPerson(_GetGrannyInstance(), GRANNY_FUI_ANIMATION_NAME, string.Empty, string.Empty, false , _GetGrannyOffsetForDefaultAnimation())
                };
                // The item is looked up again by the same prefab id, 51, and this time the stage
                // waits for ball_free.
                three.fuiAction = new FUIActionSimple(null, DragContainer.Instance.FindDragItemByPrefabId(51), "ball_free");
                stages = new FUIStage[] { one, two, three };
            }

            #endregion



            // An unmatched ID, or the shop level once its accessory is selectable, leaves stages
            // null, and nothing is wrapped or stored.
            if (stages != null && stages.Length > 0 )
			{
                FUI fui = new FUI(stages);
                // The name is built from the level ID. For level 1_2 it becomes level.1_2.
                fui.Name = "level." + lvl.ID;
                fui.Lvl = lvl;
                _currentFUI = fui;
				return fui;
			}
		}
		
		// Reached in three cases: the level's FUI is completed, no block produced stages, or
		// stages was null or empty.
		return null;
	}


	
	/// <summary>
	/// Adds the offset to the default text anchor (-7, 15, -1). For example, Left gives (-3, 15,
	/// -1) and Right gives (-13.5, 15, -1).
	/// </summary>
	private Vector3 _GetDefaultFUITextPosition(FUITextOffset offset)
	{
		return _GetDefaultFUITextPosition() + _GetOffsetForLevel(offset);
	}

	/// <summary>
	/// Adds the same offset to the button anchor (-7, 10.5, -1). The button therefore keeps a 4.5 y
	/// gap below the text for every offset.
	/// </summary>
	private Vector3 _GetDefaultFUINextButtonPosition(FUITextOffset offset)
	{
		return _GetDefaultFUINextButtonPosition() + _GetOffsetForLevel(offset);
	}

	/// <summary>
	/// Fixed world-space anchor shared by every text box. It does not depend on screen aspect.
	/// </summary>
	private Vector3 _GetDefaultFUITextPosition()
	{
		return new Vector3(-7F, 15F, -1F );
    }

	/// <summary>
	/// Calls without an argument, as in levels 1_6 and 1_13, use this position unshifted, which
	/// equals the Center result.
	/// </summary>
	private Vector3 _GetDefaultFUINextButtonPosition()
	{
		return new Vector3(-7F, 10.5F, -1F);
	}

	/// <summary>
	/// Only Left and Right change x. Center, or any other value cast to the enum, falls through to
	/// zero.
	/// </summary>
	private Vector3 _GetOffsetForLevel( FUITextOffset offset )
	{
		if (FUITextOffset.Left == offset)
		{
			return new Vector3( 4F, 0F, 0F);
		}
		else if (FUITextOffset.Right == offset)
		{
			return new Vector3(-6.5f, 0F, 0F);
		}

		// The Center case returns zero.
		return Vector3.zero;
	}

	/// <summary>
	/// Moves the granny further left on wider screens. InverseLerp clamps t between 0 and 1, so a
	/// 4:3 aspect (1.33) or narrower gives x 0.5, and 16:9 (1.78) or wider gives x -2.25.
	/// </summary>
	private Vector3 _GetGrannyOffsetForDefaultAnimation()
	{
		// Worked example: an aspect of 1.555 gives t = 0.5, so x becomes Lerp(0.5, -2.25, 0.5) =
		// -0.875, while y is always -1.5.
		float t = Mathf.InverseLerp( 1.33F, 1.78F, Camera.main.aspect );
		return new Vector3( Mathf.Lerp( 0.5F, -2.25F, t ), -1.5F, 0F );
	}

	/// <summary>
	/// Creates a new scene object on each call, without caching, so repeated calls with the same id
	/// give separate copies.
	/// </summary>
	private GameObject _GetPhantomInstance( int prefabId )
	{
		// The prefab id is appended to the folder path. For example, id 43 gives
		// Phantoms/phantom_43, which must exist under a Resources folder.
		string path = "Phantoms/phantom_" + prefabId;
		return GameObject.Instantiate(Resources.Load<GameObject>(path)) as GameObject;
	}

	/// <summary>
	/// Creates the granny on the first use and then returns that same object, so all stages in a
	/// tutorial, and later calls on this loader, share it.
	/// </summary>
	private GameObject _GetGrannyInstance()
	{
		// Uses Unity's overloaded equality, so a granny destroyed since the last call also counts
		// as null here and is created again.
		if( null == _grannyInstance )
		{
			_grannyInstance = GameObject.Instantiate( Resources.Load<GameObject>("granny")) as GameObject;
		}

		return _grannyInstance;
	}


    private void _DisableIngameHelp( FUIStage stage, bool enable = false )
    {
    }


   

}
