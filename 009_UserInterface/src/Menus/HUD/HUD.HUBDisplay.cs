/*
 * Drives the in-match HUD's view side: keyboard and gamepad hint labels, debug texts, off-screen
 * markers, portrait selection, focus loss and regain, the exit to the result screen, and the
 * visibility of the HUD's layers. Hint state comes from the shared HintMenuKeyboard.toggleHint
 * string together with isHintKeyPress, and RefreshKeyboardHint pushes it to every action button
 * through SetKeyboardHintOn and UpdateHintToCurrentControlMode. Debug texts and off-screen
 * indicators are created lazily and cached per id in dictionaries, then removed from both the
 * holder and the cache together. ExitHUD sets HasExitedHUD, which makes a later
 * AppFocusLostHandler return at once.
 */
namespace UserInterface.Menus.HUD
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Engine.UI.Flash;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Text;
    using Game;
    using UserInterface.Components;
    using UserInterface.Managers;
    using UserInterface.Menus.HUD.Controls;
    using Utilities;
    using KeyMapping = Game.KeyMapping;

    public partial class HUD : MenuBase
    {
    
       	/// <summary>
        /// Refreshes the keyboard hints.
        /// </summary>
        protected virtual void RefreshKeyboardHint()
        {
            bool isHintOn;
			// Hints are on when the saved setting is the exact string "True" or the hint key has
			// been toggled on. A keyboard disconnect writes "False" to the setting but leaves
			// isHintKeyPress alone, so hints stay on while isHintKeyPress is true.
			isHintOn= UserInterface.Menus.Setting.HintMenuKeyboard.toggleHint=="True" || isHintKeyPress == true ? true : false;
			// Champion-switch hints are skipped in the two modes that do not use the five-portrait
			// switch bindings.
			if (_gameMode != Game.GameMode.PAWNSTORM && _gameMode != Game.GameMode.BOSS_RUSH)
            {
	            // Portrait i gets keyboard function SWITCH_CHAMP1 + i, so the five switch
	            // functions must be consecutive enum values; a null portrait is ignored inside
	            // SetKeyboardHintOn.
	            for (int i = 0; i < 5; ++i)
	            {
	                var portrait = (HUDChampionPortrait)list_champions.GetItemByDataIndex(i);
					SetKeyboardHintOn(portrait,isHintOn, KeyMapping.KBFUNC.SWITCH_CHAMP1 + i,KeyMapping.GPFUNC.SWITCH_CHAMP);
	            }
			}
			SetKeyboardHintOn(btn_skill1, isHintOn,KeyMapping.KBFUNC.SKILL_1,KeyMapping.GPFUNC.SKILL_1);
			SetKeyboardHintOn(btn_skill2, isHintOn,KeyMapping.KBFUNC.SKILL_2,KeyMapping.GPFUNC.SKILL_2);
			SetKeyboardHintOn(btn_skill3, isHintOn,KeyMapping.KBFUNC.SKILL_3,KeyMapping.GPFUNC.SKILL_3);
			SetKeyboardHintOn(btn_attack, isHintOn,KeyMapping.KBFUNC.NORMAL_ATTACK,KeyMapping.GPFUNC.NORMAL_ATTACK);
			SetKeyboardHintOn(btn_potion, isHintOn,KeyMapping.KBFUNC.POTION,KeyMapping.GPFUNC.POTION);
			SetKeyboardHintOn(btn_autoMode, isHintOn,KeyMapping.KBFUNC.AUTOPLAY,KeyMapping.GPFUNC.AUTOPLAY);
			SetKeyboardHintOn(btn_slowMode, isHintOn,KeyMapping.KBFUNC.KB_FUNC_TOGGLE_SLOW_MOTION,KeyMapping.GPFUNC.SLOW_MOTION);

			if (_gameMode == Game.GameMode.BOSS_ONLY)
			{
				// Extra skills pass KBFUNC.INVALID, so outside gamepad mode their hint text field
				// is hidden rather than labelled.
				SetKeyboardHintOn(btn_skill4, isHintOn, KeyMapping.KBFUNC.INVALID, KeyMapping.GPFUNC.SKILL_4); 
				SetKeyboardHintOn(btn_skill5, isHintOn, KeyMapping.KBFUNC.INVALID, KeyMapping.GPFUNC.SKILL_5); 
	        }
			else if (_gameMode == Game.GameMode.PAWNSTORM || _gameMode == Game.GameMode.CHAOS)
			{
				SetKeyboardHintOn(btn_skill4, isHintOn, KeyMapping.KBFUNC.INVALID, KeyMapping.GPFUNC.SKILL_4); 
			}
			else if (_gameMode == Game.GameMode.BOSS_RUSH)
			{
				SetKeyboardHintOn(btn_skill4, isHintOn, KeyMapping.KBFUNC.INVALID, KeyMapping.GPFUNC.SKILL_4); 
			}
			if (_gameMode == Game.GameMode.TACTICAL)
            {
            	SetKeyboardHintOn(btn_tacticalMode, isHintOn,KeyMapping.KBFUNC.TACTICAL_MODE,KeyMapping.GPFUNC.TACTICAL_MODE); 
				// Every speed button shares the slow-motion bindings, so each one shows the same
				// key label.
				for (int i = 0; i < list_speedBtns.ItemCount; ++i)
	            {
					SetKeyboardHintOn((ButtonBase)list_speedBtns.GetItemByDataIndex(i),isHintOn,KeyMapping.KBFUNC.KB_FUNC_TOGGLE_SLOW_MOTION,KeyMapping.GPFUNC.SLOW_MOTION);
	            }
            }
            
        }
		/// <summary>
		/// Registers the action buttons with HintIconManager; RefreshKeyboardHint later shows or
		/// hides icons on these same buttons through HintIconManager.ShowHint, and the offset and
		/// scale values are passed through as they stand.
		/// </summary>
		protected virtual void SetupHint()
		{
			HintIconManager.AddHintIcon(btn_skill1, -120, -120,0.5f,0.5f,"",false);
			HintIconManager.AddHintIcon(btn_skill2, -120, -120,0.5f,0.5f,"",false);
			HintIconManager.AddHintIcon(btn_skill3, -120, -120,0.5f,0.5f,"",false);
			HintIconManager.AddHintIcon(btn_skill4, -120, -120,0.5f,0.5f,"",false);
			HintIconManager.AddHintIcon(btn_skill5, -120, -120,0.5f,0.5f,"",false);
			HintIconManager.AddHintIcon(btn_attack, -120, -120,0.5f,0.5f,"",false);
			HintIconManager.AddHintIcon(btn_potion, -90, -90,0.4f,0.4f,"",false);
			HintIconManager.AddHintIcon(btn_autoMode, -20, -20,0.4f,0.4f,"",false);
			HintIconManager.AddHintIcon(btn_tacticalMode, -20, -20,0.4f,0.4f,"",false);
			HintIconManager.AddHintIcon(btn_slowMode, -20, -20,0.4f,0.4f,"",false);
		}
		/// <summary>
		/// Defaults of INVALID and TOUCH mean no keyboard key and no gamepad source, which hides
		/// the hint text field unless a caller supplies one of them.
		/// </summary>
		protected void SetKeyboardHintOn(ButtonBase item,bool isHintOn ,KeyMapping.KBFUNC keyFunc = KeyMapping.KBFUNC.INVALID,KeyMapping.GPFUNC sourceFunc = KeyMapping.GPFUNC.TOUCH)
		{
			if(item != null)
			{
				HintIconManager.ShowHint(item, isHintOn);
				// The label is found by the child name "tf_keyboardHint"; a button without that
				// child gets its icon toggled but no text change.
				UpdateHintToCurrentControlMode(item.Content.GetChildByName("tf_keyboardHint") as TextBase,keyFunc,sourceFunc);
			}

		}
		protected void UpdateHintToCurrentControlMode(TextBase tf_keyboardHint,KeyMapping.KBFUNC keyFunc = KeyMapping.KBFUNC.INVALID,KeyMapping.GPFUNC sourceFunc = KeyMapping.GPFUNC.TOUCH)
		{
			if(tf_keyboardHint == null)
				return;

			// Gamepad mode takes priority: when a gamepad source is given, the label shows the
			// gamepad source name even if a keyboard is supported.
			if(ControlModeManager.IsGamePadMode() && sourceFunc != KeyMapping.GPFUNC.TOUCH)
			{
				tf_keyboardHint.StringID = KeyMapping.KeyMapHelper.GetSourceName(sourceFunc);
				return ;
			}
			else if(Managers.RootManager.IsKeyboardSupport && keyFunc != KeyMapping.KBFUNC.INVALID)
            {
                // The label is the Key enum member name of the key bound to keyFunc.
                tf_keyboardHint.StringID = Enum.GetName(typeof(Ixtarex.Engine.Keyboard.Key), KeyMapping.KeyMapHelper.GetKey(keyFunc));
                // Names containing "Number" lose their first six characters, so a name such as
                // Number5 becomes 5.
                if (tf_keyboardHint.StringID.Contains("Number"))
                {
                    tf_keyboardHint.StringID = tf_keyboardHint.StringID.Substring(6);
                }
			}
			else
			{
				// Only the hidden state is set here; the other branches set StringID without
				// setting Visible, so a field hidden once is not shown again by this method.
				tf_keyboardHint.Visible = false;
			}
		}
		private void OnKeyPressShowHint()
        {
            // Each press flips the state and stores it as "True" or "False", the same strings
            // RefreshKeyboardHint compares against.
            isHintKeyPress = !isHintKeyPress;
			UserInterface.Menus.Setting.HintMenuKeyboard.toggleHint = isHintKeyPress.ToString();
			RefreshKeyboardHint();
        }

        private void OnKeyReleaseShowHint()
        {
        }
        /// <summary>
        /// A connected keyboard turns hints on, hides the on-screen move control and switches to
        /// keyboard control; a disconnect or no keyboard support reverses all three before hints
        /// are refreshed.
        /// </summary>
        private void OnHardKeyboardConnected(bool isConnect)
        {
            if (isConnect && Managers.RootManager.IsKeyboardSupport)
            {
                UserInterface.Menus.Setting.HintMenuKeyboard.toggleHint = "True";
                btn_move.Visible = false;
				SetControlModeKeyboard();
            }
            else
            {
                UserInterface.Menus.Setting.HintMenuKeyboard.toggleHint = "False";
                btn_move.Visible = true;
				ControlModeManager.ControlMode_Default();

            }
            RefreshKeyboardHint();
        }

		/// <summary>
        /// Updates the FPS text handler.
        /// </summary>
        /// <returns><c>true</c>, if FPS text handler was updated, <c>false</c> otherwise.</returns>
        /// <param name="fps">Fps.</param>
        private Boolean UpdateFPSTextHandler(String fps)
        {
            // Always returns true after writing the text.
            this.tf_fps.Text = fps;
            return true;
        }

		/// <summary>
        /// Updates the debug text handler.
        /// </summary>
        /// <returns><c>true</c>, if debug text handler was updated, <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="text">Text.</param>
        /// <param name="screenPosition">The screen position.</param>
        /// <param name="textColor">Color.</param>
        /// <param name="fontSize">Font size.</param>
        /// <param name="glow">If set to <c>true</c> glow.</param>
        private Boolean UpdateDebugTextHandler(String id, String text, Ixtarex.Engine.Vector2 screenPosition,
                                               Ixtarex.Engine.Color textColor, Int32 fontSize, Boolean glow)
        { 
             TextBase debugText;
        
            // Texts are created on the first call for an id and reused afterwards, so each id owns
            // one TextBase in the holder.
            if (!_debugTextByID.TryGetValue(id, out debugText))
            {
                debugText = new TextBase();
                debugText.Name = "debugText_" + id;
                debugText.Width = 400f;
                // Width 400 is fixed here so the X offset of -200 below puts the text's middle on
                // the requested point.
                debugText.AntiSpillType = AntiSpillType.Simple;
                debugText.Multiline = true;

                this.mc_debugTextHolder.AddChild(debugText);
                _debugTextByID.Add(id, debugText);
            }

            uint rgba = textColor.ToColor32().ToARGB();
            
            // Properties are written only when one of them differs, which avoids resetting an
            // unchanged text on every call.
            if (debugText.FontSize != fontSize || debugText.TextColor != rgba || debugText.Text != text)
            {
                debugText.FontSize = fontSize;
                debugText.TextColor = rgba;
                debugText.Text = text;
            }

            // The position is scaled by the stage size before conversion, for example (0.5, 0.5)
            // on a 1920 by 1080 stage becomes (960, 540) in global space, then local to the
            // holder.
            screenPosition = this.mc_debugTextHolder.GlobalToLocal(screenPosition * new Ixtarex.Engine.Vector2(Stage.StageWidth, Stage.StageHeight));
            debugText.X = screenPosition.X - 200f;
            debugText.Y = screenPosition.Y;

            return true;
        }

        /// <summary>
        /// Removes the debug text handler.
        /// </summary>
        /// <param name="id">Identifier.</param>
        private void RemoveDebugTextHandler(String id)
        {
            TextBase debugText;

            // Unknown ids are ignored; a known id is removed from both the holder and the cache so
            // a later update recreates it.
            if (_debugTextByID.TryGetValue(id, out debugText))
            {
                this.mc_debugTextHolder.RemoveChild(debugText);
                _debugTextByID.Remove(id);
            }
        }

        /// <summary>
        /// Clears the character portraits.
        /// </summary>
        private void ClearCharacterPortraits()
        {
            // Clearing both selection references keeps later selection handlers from deselecting
            // portraits that no longer exist in the lists.
            _portraitsByChampion.Clear();
            list_champions.ClearAllItems();
            list_opponents.ClearAllItems();

            _selectedChampion = null;
            _selectedOpponent = null;
        }

       
        /// <summary>
        /// Updates the off screen marker handler.
        /// </summary>
        /// <param name="id">Object.</param>
        /// <param name="data">Data.</param>
        private void UpdateOffScreenMarkerHandler(Ixtarex.Engine.GameObject id, OffScreenMarkersComponent.OffscreenMarker data)
        {
            // One indicator per game object is created on first sight; later calls only replace
            // its Data.
            if (!_offScreenIndicators.ContainsKey(id))
            {
                var indicator = new HUDChampionOffScreenIndicator();
                indicator.Name = "mc_indicator";
                
                this.mc_offScreenIndicatorsHolder.AddChild(indicator);
               _offScreenIndicators.Add(id, indicator);
            }

            _offScreenIndicators[id].Data = data;
        }

        /// <summary>
        /// Removes the off screen marker handler.
        /// </summary>
        /// <param name="id">Object.</param>
        private void RemoveOffScreenMarkerHandler(Ixtarex.Engine.GameObject id)
        {
            // Unknown objects are ignored, so a remove without a matching update does nothing.
            if (_offScreenIndicators.ContainsKey(id))
            {
                this.mc_offScreenIndicatorsHolder.RemoveChild(_offScreenIndicators[id]);
                _offScreenIndicators.Remove(id);
            }
        }

        /// <summary>
        /// Handles the opponent focus changed event.
        /// </summary>
        private void OpponentFocusChangedHandler(Object sender, MainCharacterControlsComponent.FocusFireEventArgs e)
        {
            // The previous opponent portrait is always deselected first; the branch below decides
            // whether a new one is selected.
            if (_selectedOpponent != null)
            {
                var portrait = _portraitsByChampion.GetValueOrDefault(_selectedOpponent);

                if (portrait != null)
                {
                    portrait.IsSelected = false;
                }
            }

            // A null focus, or one without a CharacterComponent, gives a null opponent.
            CharacterSpawnInfo selectedOpponent = e.Focus?.GetComponent<CharacterComponent>()?.SpawnInfo;

            // Focusing the already selected opponent clears the selection, so a repeated focus
            // acts as a toggle.
            if (_selectedOpponent == selectedOpponent)
            {
                _selectedOpponent = null;
            }
            else
            {
                var portrait = _portraitsByChampion.GetValueOrDefault(selectedOpponent);

                if (portrait != null)
                {
                    portrait.IsSelected = true;
                    // Re-adding at the last index puts the selected portrait above its siblings in
                    // draw order.
                    portrait.Parent.AddChildAt(portrait, portrait.Parent.NumChildren - 1);
                }

                _selectedOpponent = selectedOpponent;
            }
        }

        /// <summary>
        /// This method will refresh the ALL the UI elements states and  "resume" the game.
        /// </summary>
        protected virtual void AppFocusGainedHandler()
        {
            // The cancel zone's hover state is reset because a pointer release may have been
            // missed while the app was out of focus.
            this.mc_cancelZone.IsOver = false;

            // force clear the "Loading..." in case it was stuck because the application lost focus just before the server response came;
            if (tf_loading != null)
            {
                tf_loading.Visible = false;
            }
        }

         /// <summary>
        /// This method will close all popups currently opened by the player when the game is paused and focus is lost
        /// </summary>
        protected virtual void AppFocusLostHandler()
        {
            bool PlayerProfileOrChatIsOpen = (Root.PopUpStack.GetMenuByType<Menus.Chat.Chat>() != null
                                                    || Root.PopUpStack.GetMenuByType<UserInterface.Controls.Social.PlayerProfilePopUp>() != null);

             // Returns early if the HUD is exited, any throbber transaction is pending, or another
             // menu is on top and none of chat, profile, alert or champion preview is open.
             if(HasExitedHUD || Root.GetControl<UserInterface.Controls.Throbber.Throbber>().KeyStack.Count > 0
                || (MenuStack.Top != this && !PlayerProfileOrChatIsOpen && !Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Visible
             	&& MenuStack.GetMenuByType<UserInterface.Menus.Inventory.ChampionPreview>()==null))
                return;
            
            // during the desktop resolution change, the popup will be closed and re-displayed once the  application get focus. (See function UserInterface::ScreenLostFocusHandler in File RootManager.cs);
            if (Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Visible && !HasBeenPaused)
            {
                Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Hide();
            }

            if (Root.PopUpStack.GetMenuByType<UserInterface.Controls.Social.PlayerProfilePopUp>() != null)
            {
              // we are  cleaning the throbbers to prevent blocking the ccontroller
                if (Root.GetControl<UserInterface.Controls.Throbber.Throbber>().KeyStack.ContainsKey("AddFriendRequest"))
                {
                    Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("AddFriendRequest");
                }
                if (Root.GetControl<UserInterface.Controls.Throbber.Throbber>().KeyStack.ContainsKey("GuildInvitationSend"))
                {
                    Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("GuildInvitationSend");
                }
                if (Root.GetControl<UserInterface.Controls.Throbber.Throbber>().KeyStack.ContainsKey("PlayerProfilePopUpUpdateChampionOptions"))
                {
                    Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("PlayerProfilePopUpUpdateChampionOptions");
                }

				// The profile popup is popped, and a chat directly beneath it is popped as well.
				Root.PopUpStack.Pop();

				if(Root.PopUpStack.Top is Menus.Chat.Chat)
				{
					Root.PopUpStack.Pop();
				}
            }
			else if(Root.PopUpStack.GetMenuByType<Menus.Chat.Chat>() != null)
			{
				Root.PopUpStack.Pop();
			}

			if(this.MenuStack.GetMenuByType<UserInterface.Menus.Inventory.ChampionPreview>()!=null)
			{
				// A champion preview opened from the HUD is closed along with every menu above the
				// HUD.
				this.MenuStack.PopAllAbove(this.GetType());
				
			}

            // During a result-screen transition the popups are closed, but the game is not paused
            // and the buttons are left as they are.
            if(this.TransitionTypes.Contains(TransitionType.ResultScreen)) return;

			// Pausing only when neither the world nor the HUD is already paused avoids a second
			// pause.
			if (!this.Stage.World.Paused && !HasBeenPaused)
            {
                this.Pause();
            }

            // close the skill details holder if is opened.
            if (this.mc_skillDetail != null)
            {
                this.mc_skillDetail.Visible = false;

                if (this.mc_skillDetail.Parent != null)
                {
                    this.mc_skillDetail.Parent.RemoveChild(this.mc_skillDetail);
                }
                
                // Detaching and nulling the skill detail means it is rebuilt, not reshown, the
                // next time it is needed.
                this.mc_skillDetail = null;
            }

            // force release the buttons pressed anytime.
            this.btn_move.ReleaseHandle();
            this.btn_attack.CancelAndRelease();
            this.btn_skill1.CancelAndRelease();
            this.btn_skill2.CancelAndRelease();
            this.btn_skill3.CancelAndRelease();
            // The two extra skill buttons are null-checked because not every mode uses them.
            this.btn_skill4?.CancelAndRelease();
            this.btn_skill5?.CancelAndRelease();
        }

        /// <summary>
        /// Genericals the alert show.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        private void GenericAlertShowHandler(EventDispatcher sender, UserInterface.Controls.GenericAlert.PopUpArgs args)
        {
            // The touch map is hidden while the alert shows; each source passes its own key so its
            // show and hide calls match.
            SetTouchMapVisibility(false, "genericAlert");
        }

        /// <summary>
        /// Genericals the alert hide.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        private void GenericAlertHideHandler(EventDispatcher sender, UserInterface.Controls.GenericAlert.PopUpArgs args)
        {
            SetTouchMapVisibility(true, "genericAlert");
        }

        /// <summary>
        /// Throbbers the show.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void ThrobberShowHandler(EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e)
        {
            // Same pattern as the alert handlers, keyed by "throbber".
            SetTouchMapVisibility(false, "throbber");
        }

        /// <summary>
        /// Throbbers the hide.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void ThrobberHideHandler(EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e)
        {
            SetTouchMapVisibility(true, "throbber");
        }
       
        /// <summary>
        /// Only mouse input is handled; other devices are ignored here.
        /// </summary>
        private void InputManager_OnInputReceived(Ixtarex.Engine.IInputDevice obj)
        {
            if (obj is Ixtarex.Engine.Mouse)
            {
                     
                if (maincharcomp.characterInput == null)
                {
                    return;
                }

                // 专门处理鼠标滑动
                Ixtarex.Engine.Mouse mouse = obj as Ixtarex.Engine.Mouse;
                Ixtarex.Engine.Vector2 curPos = mouse.Position;
                // Y is multiplied by the stage's width/height ratio, for example 0.5 on a 1920 by
                // 1080 stage becomes about 0.889.
                curPos.Y *= 1f * Stage.StageWidth / Stage.StageHeight;
                SkillIsPressed = maincharcomp.characterInput.isSkillPress();
                // While a skill is held outside gamepad mode, the mouse position drives skill
                // aiming through HoverMoveSkill.
                if (SkillIsPressed && !ControlModeManager.IsGamePadMode())
                {
					 _gamepadComponent.HoverMoveSkill(curPos);
                }
               
                bool isRight = mouse.IsDown(Ixtarex.Engine.Mouse.Button.Left);

                // ScreenTouch is sent on each change of the left button state, both press and
                // release, and on every event while it stays held; nothing is sent while it stays
                // up.
                if (isRight != mRightPressState)
                {
                    _gamepadComponent.ScreenTouch(curPos, isRight);
                    mRightPressState = isRight;
                }
                else if (isRight == mRightPressState && isRight)
                {
                    _gamepadComponent.ScreenTouch(curPos, isRight);
                }
            }
        }

        #region EXIT_HUD
        /// <summary>
        /// Exits the HUD and end the match.
        /// </summary>
        /// <param name="menu">Menu.</param>
        /// <param name="param">Parameter.</param>
        protected void ExitHUD(System.Type menu, Object param = null)
        {
            // Check if the HUD has been Disposed or is being Disposed
            if(Stage == null || Root == null)  return; 
                
            // Tweens tied to this HUD's cancellation token are stopped before any menus change.
            TweenMax.KillAllByCancelationToken(this.tweenCancellationToken);
            Root.CreateDelayedControls();
            Root.EnableRootPointcuts(true);

            // A paused world is resumed so the next screen does not start with the game still
            // paused.
            if (HasBeenPaused)
            {
                this.Stage.World.ResumeGame();
            }

            MenuStack.PopAllAbove(this.GetType());

            if (Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Visible)
            {
                Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Hide();
            }

            // Marks the HUD as exited, so a later focus loss does not pause or close popups.
            this.HasExitedHUD = true;

            // The null Root check above treats a missing Root as a disposed HUD, so the root
            // manager is held locally before this HUD is popped and is used for every push below.
            Managers.RootManager rootManager = Root;
            MenuStack.Pop();

            // Boss rush and guild war (its result reads the rounds) get the raw event args. The
            // tutorial's cancelled status shows an alert instead of a screen. Every other level gets
            // the built result parameters.
            if (param != null && param is HudComponent.ResultScreenEventArgs)
            {
                Menus.ActionResult.ResultScreenParams resultParams = 
                    new Menus.ActionResult.ResultScreenParams();

                // Completed rounds come from the stored _resultScreenArgs field, not from param.
                resultParams.CompletedRounds = this._resultScreenArgs.CompletedRounds;

                LevelType levelType = Bridges.Gameplay.GameplayBridge.LevelType;

                // Tutorials get no end time, so EndTime keeps its default.
                if (levelType != LevelType.TUTORIAL)
                    resultParams.EndTime = this.tf_timer.Timer;

                if (levelType == LevelType.BOSS_RUSH || levelType == LevelType.GuildWar)
                {
                    rootManager.MenuStack.Push(menu, param as HudComponent.ResultScreenEventArgs);
                }
                else if (levelType == LevelType.TUTORIAL
                    && (param as HudComponent.ResultScreenEventArgs).MissionStatus == MissionResult.Status.Cancelled)
                {// this is to handle the edge case where the arena event ended before you enter the fight                  	
					// Mouse input on the stage is enabled again so the alert can be answered.
					rootManager.Stage.MouseChildren = true;
                	rootManager.Stage.MouseEnabled = true;
                    // The root manager is passed as the alert's parameter;
                    // ArenaEventOverRedirection reads it back from args.Params.
                    rootManager.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.arena_error_attack_too_late_body",
                        "menu.arena_error_attack_too_late_title",
                        "menu.arena_title", "menu.common_btn_cancel",
                        new UserInterface.Controls.GenericAlert.PopUpAnswerHandler(ArenaEventOverRedirection), false, true, null, rootManager,true,true,false);
                }
                else
                {
                    rootManager.MenuStack.Push(menu, resultParams);
                }
                        
					                
            }
            else
            {
                rootManager.MenuStack.Push(menu, param);
            }
        }

        /// <summary>
        /// Arenas the event over redirection.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        private void ArenaEventOverRedirection(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
        {
        	// Casts args.Params back to the root manager that ExitHUD passed when it opened the
        	// alert.
        	Managers.RootManager rootManager = (Managers.RootManager)args.Params;
            if (args.Action == UserInterface.Controls.GenericAlert.PopUpAnswer.PopUpAction.Close)
            {
                // Closing the alert stores the Arena menu type under "UI_Redirection" before the
                // hub loads; any other answer loads the hub without it.
                rootManager.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Menus.Arena.Arena));
                rootManager.GetBridge<Bridges.Gameplay.GameplayBridge>().LoadHUB();
            }
            else
                rootManager.GetBridge<Bridges.Gameplay.GameplayBridge>().LoadHUB();
        }

        #endregion
        #region ClOSE_REDIRECTION
        /// <summary>
        /// Refreshs the selected champion state.
        /// </summary>
        /// <param name="character">Character.</param>
        protected virtual void RefreshSelectedChampionState(Ixtarex.Engine.GameObject character)
        {
            
            // The portrait is looked up by game object; a character without a portrait, or a null
            // character, leaves the selection unchanged.
            CharacterSpawnInfo data = _portraitsByChampion.Values.FirstOrDefault(x => (x.GameObject == character))?.CharacterSpawnInfo;

            if (character == null || data == null)
            {
                return;
            }
         
            if (_selectedChampion == data)
            {
                return;
            }

          	int lastIndex = 0;

            HUDChampionPortrait lastPortrait = (_selectedChampion!=null) ? _portraitsByChampion.GetValueOrDefault(_selectedChampion) : null;
            if (lastPortrait != null)
            {
                // lastIndex is set to one past the old selection, where the re-layout below
                // starts; it stays 0 when nothing was selected.
                lastIndex = list_champions.GetItemIndex(lastPortrait) + 1;
                _portraitsByChampion[_selectedChampion].IsSelected = false;
                TweenLite.To(lastPortrait, 150, new TweenLiteArgs(null, null, 0.65f, 0.65f));
                TweenLite.To(lastPortrait.HolderBuffs, 150, new TweenLiteArgs(null, null, 1.3f, 1.3f));
            }
            
            this._selectedChampion = data;

            int selectedIndex = list_champions.GetItemIndex(_portraitsByChampion[_selectedChampion]);

            HUDChampionPortrait portrait;
           
            if (!_portraitsByChampion.TryGetValue(_selectedChampion, out portrait))
            {
                portrait = AddChampionByID(data, _hudComponent.GetPlayerCharacter());
            }

            portrait.IsSelected = true;

            TweenLite.To(portrait, 150, new TweenLiteArgs(null, null, 0.85f, 0.85f));
            TweenLite.To(portrait.HolderBuffs, 150, new TweenLiteArgs(null, null, 1f, 1f));

            // Re-layout starts at whichever comes first, one past the old or one past the new
            // selection.
            if (selectedIndex + 1 < lastIndex)
            {
                lastIndex = selectedIndex + 1;
            }

            for (int i = lastIndex; i < list_champions.ItemCount; ++i)
            {
                // Rows are 127 apart, with 44 added below the selected row. For example, old
                // selection 0 and new selection 3 give lastIndex 1; rows 1 to 3 go to 127, 254 and
                // 381, and row 4 goes to 552.
                float newY = i * 127 + (i > selectedIndex ? 44 : 0);

                TweenLite.To(list_champions.GetItemByDataIndex(i), 150, new TweenLiteArgs(null, newY));
            }
            
            // A connected twin view is given the newly selected portrait.
            if(Ixtarex.Engine.GameApplication.IsTwinViewConnected)
                Root.UpdateExtraChampionPortrait(portrait);
        }
        #endregion

        #region BOSS_VIEWS
        /// <summary>
        /// Shows the encounter text.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="sound">Sound.</param>
        protected void ShowEncounterText(String text, String sound = null)
        {
        var args 				= new HudComponent.EncounterStartEventArgs();
			args.StringToDisplay 	= text;
			args.Sound              = sound;

            // The text is sent through the encounter-start handler directly, so it looks the same
            // as an encounter started by the game.
            ShowEncounterStartHandler(this, args);
        }
        #endregion
		#region AUTOMODE_VIEWS
		public void RefreshAutomodeDisplay()
		{
			if (this._hudComponent.IsAutoModeEnabled())
	        {
	            // The label joins the localized "auto" text with a green "on" or, below, a red
	            // "off".
	            this.btn_autoMode.Label = 
	                    string.Format("{0} <font color='#00ff00'>{1}</font>", LocalizationManager.FromStringID("hud.hud_auto"), LocalizationManager.FromStringID("hud.hud_on"));
	        }
	        else
	        {
	            this.btn_autoMode.Label = 
	                    string.Format("{0} <font color='#ff0000'>{1}</font>", LocalizationManager.FromStringID("hud.hud_auto"), LocalizationManager.FromStringID("hud.hud_off"));
	        }
		}
		#endregion

        #region TACTICAL_VIEWS
        /// <summary>
        /// Refreshs the tactical display.
        /// </summary>
        private void RefreshTacticalDisplay()
        {
            // The button state, the tactical overlay and the speed buttons all follow the same
            // tactical-mode flag.
            this.btn_tacticalMode.IsTacticalModeOn = this._hudComponent.IsTacticalModeEnabled();

            this.mc_tacticalMode.Visible = this._hudComponent.IsTacticalModeEnabled();

            this.list_speedBtns.Visible = this._hudComponent.IsTacticalModeEnabled();

            if (this._hudComponent.IsTacticalModeEnabled())
            {
                this.Root.GetControl<UserInterface.Controls.FreemiumBar.MinimizedChat>().Hide();
                // The overlay moves down by 140 when the first boss health bar is visible.
                this.mc_tacticalMode.Y = (this.GetBossHealthBar(0).Visible) ? 140 : 0;
            }
            else if (Bridges.Gameplay.GameplayBridge.LevelType != LevelType.TUTORIAL)
            {
                // Chat visibility is restored when tactical mode is off, except in the tutorial.
                SetMinimizedChatVisibility();
            }
        }
        #endregion


        #region PAUSE_VIEWS
        /// <summary>
        /// Refreshs the pause display.
        /// </summary>
        private void RefreshPauseDisplay()
        {
            if (this.HasBeenPaused)
            {
                // In the tutorial and in Arena mode, the timer is never resumed by this method.
                this.tf_timer.PauseTimer();
            }
            else if (Bridges.Gameplay.GameplayBridge.LevelType != LevelType.TUTORIAL
                && this._gameMode != GameMode.Arena)
            {
                this.tf_timer.ResumeTimer();
            }
        }
        #endregion

        #region VISIBILITY_VIEWS
        /// <summary>
        /// Sets the interface visibility.
        /// </summary>
        protected virtual void SetInterfaceVisibility()
        {
          	SetMinimizedChatVisibility();
            
            this.tf_timer.Visible = !Managers.RootManager.ProducerCaptureDisplay;
            this.btn_pause.Visible = !Managers.RootManager.ProducerCaptureDisplay && this._gameMode != Game.GameMode.BOSS_RUSH;
			// The skip button shows only during a transition whose most recent type name does not
			// contain "NoSkip"; with no transition types it stays hidden.
			this.btn_skipTransition.Visible = (this.IsInTransition && !Managers.RootManager.ProducerCaptureDisplay && (this.TransitionTypes.Count>0 && !this.TransitionTypes.Last().ToString().Contains("NoSkip")));
            // The move control is hidden in static-touch and gamepad modes and during transitions.
            this.btn_move.Visible = (!IsInTransition && !Managers.RootManager.ProducerCaptureDisplay && this._controlModeManager.CurrentControlMode != ControlModeManager.ControlMode.MODE_STATIC_TOUCH && !ControlModeManager.IsGamePadMode());

            // All five holders follow the same rule: visible only when the HUD interface is
            // enabled and no transition is running.
            this.mc_offScreenIndicatorsHolder.Visible = Managers.RootManager.ShowHUDInterface && !this.IsInTransition;
            this.mc_healthBarsHolder.Visible = Managers.RootManager.ShowHUDInterface && !this.IsInTransition;
            this.mc_debugTextHolder.Visible = Managers.RootManager.ShowHUDInterface && !this.IsInTransition;
            this.mc_interfaceHolder.Visible = Managers.RootManager.ShowHUDInterface && !this.IsInTransition;
            this.mc_inputsHolder.Visible = Managers.RootManager.ShowHUDInterface && !this.IsInTransition;
        }
        #endregion
    }
}
