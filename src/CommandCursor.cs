/*
 * Sets the mouse cursor image, and a tooltip for the hovered target, from what the current
 * selection could do there. Start schedules UpdateCursor every cursorUpdateInterval seconds. Each
 * run finds the topmost visible CommandTarget under the cursor, asks SelectionSystem for the
 * selection's commands on it into commandsToSelectFrom, and picks a list, use, arrow or unable
 * cursor from how many commands there are and what kind. SetupTooltipTextForTarget reads that list
 * and target and stores the tooltip's object in _previousTooltipTarget, which UnsetPreviousTooltip
 * hides and clears before any cursor that shows no tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The <see cref="CommandCursor"/> class takes care of
/// setting the current Unity mouse cursor image.
/// </summary>
public class CommandCursor : MonoBehaviour {
  /// <summary>
  /// Seconds between cursor refreshes, so the cursor can lag the mouse by up to this much.
  /// </summary>
  public const float cursorUpdateInterval = 0.3f;

  private CommandTarget target; //So we have the target later in the function so that we have it later in the commands.
  private GameObject _previousTooltipTarget;  
   
  private List<Unit.Command> commandsToSelectFrom = new List<Unit.Command>(); // storing commandlist for future use
  private void Start() {
    // Invoked by method name, so renaming UpdateCursor stops the updates without any compile
    // error.
    InvokeRepeating("UpdateCursor", 0f, cursorUpdateInterval);
  }
  

  void UpdateCursor () {
    // While the camera rotates, the cursor and any tooltip are left as they are.
    if (Cursor.rotating) { return; }
    if (CommandSystem.Instance.menuOpen) {
      UnsetPreviousTooltip();
      Cursor.SetCursor("cursor_arrow");
      return;
    }

    if (SelectionSystem.Instance.Selected.Count > 0) {

      // check all objects under the mouse cusor
      List<maxCamera.UnderCursor> underCursors = maxCamera.Instance.GetObjectsUnderCursorFromTopToBottom();
      commandsToSelectFrom.Clear();
      target = null;
      maxCamera.UnderCursor underCur = null;
      // Objects come top to bottom, so the first one whose CommandTarget has no renderer or a
      // visible one wins. target is overwritten on each pass, so when none qualifies it holds
      // whatever the last object yielded, possibly null.
      foreach (maxCamera.UnderCursor underCursor in underCursors) {
        underCur = underCursor;
        target = underCursor.gameObject.GetComponentInChildren<CommandTarget>();
        if (target && (!target.renderer || target.renderer.isVisible)) {
          SelectionSystem.Instance.GetSelectionCommandsForTarget(target, ref commandsToSelectFrom);
          break;
        }
      }
      // Several commands always show the list cursor. A single command shows the list only when
      // pointing at an already selected unit, or when CommandSystem wants it in a menu and shift
      // is not held.
      if (commandsToSelectFrom.Count > 1) {
        UnsetPreviousTooltip();
        Cursor.SetCursor("cursor_list");
      }else if(commandsToSelectFrom.Count > 0) {
        Unit t = null;
        if (commandsToSelectFrom.Count > 0 && target != null) {
          t = target.GetComponent<Unit>();
        }
        if (SelectionSystem.Instance.Selected.Contains(t) || (CommandSystem.Instance.CheckIfCommandShouldBeShownInAMenu(commandsToSelectFrom) && !SelectionSystem.Instance.shiftOn) ) {          
          UnsetPreviousTooltip();
          Cursor.SetCursor("cursor_list");
        } else {
          // A lone MoveTo just gets the arrow. Any other single command gets the use cursor and
          // its tooltip.
          switch (commandsToSelectFrom[0].type) {
            case Unit.CommandType.MoveTo:
              UnsetPreviousTooltip();
              Cursor.SetCursor("cursor_arrow");
              break;
            default:
              Cursor.SetCursor("cursor_use");
              SetupTooltipTextForTarget();
              break;
          }
        }
      }else if (target && !underCur.gameObject.GetComponent<Unit>() && (!target.GetComponent<CarryableObject>() || target.GetAvailableCommands().Length > 0) || target == null) {
        UnsetPreviousTooltip();
        Cursor.SetCursor("cursor_unable");
      }else {
        UnsetPreviousTooltip();
        Cursor.SetCursor("cursor_arrow");
      }
    } else {
      UnsetPreviousTooltip();
      Cursor.SetCursor("cursor_arrow");
    }
  }

  /// <summary>
  /// _previousTooltipTarget and target are cleared only when that object carries a ShowTooltip.
  /// Otherwise the reference stays, and the tooltip is hidden again on every later call.
  /// </summary>
  private void UnsetPreviousTooltip() {
    if (_previousTooltipTarget) {
      TooltipManager.Instance.HideTooltip();
      ShowTooltip st = _previousTooltipTarget.GetComponent<ShowTooltip>();
      if (st) {
        st.UnSetTooltip();
        _previousTooltipTarget = null;
        target = null;
      }
    }
  }
  
  /// <summary>
  /// Picks localized text from the type of the first command. Types not listed leave the text
  /// empty, and then no tooltip is made. PickUp uses the victim text when the pickup type is
  /// CarryablePatient.
  /// </summary>
  private void SetupTooltipTextForTarget() {
    string tooltipText = string.Empty;
    if (commandsToSelectFrom[0].type == Unit.CommandType.AttachHoseToCoupler) {
      tooltipText = Language.Get("AM_TOOLTIP_SETUPSUPPLYHOSE");
    } 
    else if (commandsToSelectFrom[0].type == Unit.CommandType.Extinguish) {
      tooltipText = Language.Get("AM_TOOLTIP_EXTINGUISH");
    }
    else if (commandsToSelectFrom[0].type == Unit.CommandType.AttachHoseToCoupler) {
      tooltipText = Language.Get("AM_TOOLTIP_SETUPFIREHOSE");
    }
    else if (commandsToSelectFrom[0].type == Unit.CommandType.Examine) {
      tooltipText = Language.Get("AM_TOOLTIP_EXAMINE");
    }
    else if (commandsToSelectFrom[0].type == Unit.CommandType.PutInContainer) {
      tooltipText = Language.Get("AM_TOOLTIP_PUTINCONTAINER");
    } 
    else if (commandsToSelectFrom[0].type == Unit.CommandType.ExtractVictimFromVehicle) {
      tooltipText = Language.Get("AM_TOOLTIP_EXTRACTVICTIMFROMVEHICLE");
    }
    else if (commandsToSelectFrom[0].type == Unit.CommandType.GetInVehicle) {
      tooltipText = Language.Get("AM_TOOLTIP_GETINVEHICLE");
    }
    else if (commandsToSelectFrom[0].type == Unit.CommandType.PickUp) {
      if (commandsToSelectFrom[0].defaultParameter.containerPickupObjectType == typeof(CarryablePatient)) {
        tooltipText = Language.Get("AM_TOOLTIP_CARRYVICTIM");
      }
      else { 
        tooltipText = Language.Get("AM_TOOLTIP_PICKUP");
      }
    }
    else if (commandsToSelectFrom[0].type == Unit.CommandType.PutPatientOnStretcher) {
      tooltipText = Language.Get("AM_TOOLTIP_PUTPATIENTONSTRETCHER");
    }
    else if (commandsToSelectFrom[0].type == Unit.CommandType.TakeOtherEndOfStretcher) {
      tooltipText = Language.Get("AM_TOOLTIP_TAKEOTHERENDOFSTRETCHER");
    }
    else if (commandsToSelectFrom[0].type == Unit.CommandType.Treat) {
      tooltipText = Language.Get("AM_TOOLTIP_TREAT");
    } 
    else if (commandsToSelectFrom[0].type == Unit.CommandType.Triage) {
      tooltipText = Language.Get("AM_TOOLTIP_TRIAGE");
    }
    else if (commandsToSelectFrom[0].type == Unit.CommandType.TriageVehicle) {
      tooltipText = Language.Get("AM_TOOLTIP_TRIAGEVEHICLE");
    } 
    else if (commandsToSelectFrom[0].type == Unit.CommandType.UseHydraulicRescueTool) {
      tooltipText = Language.Get("AM_TOOLTIP_USEHYDRAULICRESCUETOOL");
    }

    
    if (target != null && !string.IsNullOrEmpty(tooltipText)) {
      GameObject go = target.gameObject;
      // A target named Container is replaced by its parent, so the tooltip is attached to the
      // vehicle holding it.
      if (go.name == "Container" && go.transform.parent != null) {
        go = go.transform.parent.gameObject;  //so we get the truck name for a stretcher
      }
      GUIHelper.Instance.CreateTooltip(go, tooltipText, new Vector2(0, 50));
      _previousTooltipTarget = go;
    }
  }
}
