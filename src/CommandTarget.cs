/*
 * Marks an object as something selected units can be ordered to act on and builds the commands it
 * offers. Every instance joins a static registry in Awake and leaves it in OnDestroy.
 * GetAvailableCommands starts with one parameterless command per configured type, then runs a
 * fixed chain of steps that each look for a component and add, merge or remove commands. Order
 * matters: later steps check or remove what earlier ones added, the patient step can empty the
 * whole list, and only the water-supply step runs after it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommandTarget : MonoBehaviour
{
    /// <summary>
    /// Set per object; each type becomes a command with a null parameter at the start of the list.
    /// </summary>
    public Unit.CommandType[] availableCommandTypes = new Unit.CommandType[0];

    /// <summary>
    /// Shared by all instances; holds every CommandTarget between its Awake and OnDestroy.
    /// </summary>
    public static List<CommandTarget> allCommandTargets = new List<CommandTarget>();

    private void Awake()
    {
        allCommandTargets.Add(this);
    }

    private void OnDestroy()
    {
        allCommandTargets.Remove(this);
    }

    public Unit.Command[] GetAvailableCommands()
    {
        // Uses this object's own position as the point of command, which only affects the
        // Extinguish parameter.
        return GetAvailableCommands(transform.position);
    }

    public Unit.Command[] GetAvailableCommands(Vector3 pointOfCommand)
    {
        List<Unit.Command> list = new List<Unit.Command>();
        foreach (Unit.CommandType type in availableCommandTypes)
        {
            list.Add(new Unit.Command(type, null));
        }

        AddCommandsForCarryableObjectsInContainer(list);
        AddCommandsForCarryableObject(list);
        AddCommandsForFiretruck(list);
        AddCommandsForBurningObject(pointOfCommand, list);
        AddCommandsForAccidentVehicle(list);
        AddCommandsForStretcher(list);
        AddCommandsForPatient(list);
        AddCommandsForWaterSupply(list);

        return list.ToArray();
    }

    /// <summary>
    /// For a container on this object or its children, offers PutInContainer plus the contents'
    /// commands. PickUp commands are merged per containerPickupObjectType: the first is kept and
    /// its showAmount rises for each further item, so three items of one type give one command
    /// whose showAmount went up by two. Other types are added only if none of that type is present
    /// yet.
    /// </summary>
    private void AddCommandsForCarryableObjectsInContainer(List<Unit.Command> returnedCommands)
    {
        CarryableObjectContainer container = GetComponentInChildren<CarryableObjectContainer>();

        if (container)
        {
            returnedCommands.Add(new Unit.Command(Unit.CommandType.PutInContainer, new Unit.CommandParameter(container.transform.position, container.gameObject)));
            Dictionary<System.Type, Unit.Command> unique = new Dictionary<System.Type, Unit.Command>();

            List<CarryableObject> allObjects = container.AllObjects();
            foreach (CarryableObject obj in allObjects)
            {
                Unit.Command[] commands = obj.GetAvailableCommands();
                foreach (Unit.Command cmd in commands)
                {
                    if (cmd.type == Unit.CommandType.PickUp)
                    {
                        Unit.Command outCmd;
                        if (unique.TryGetValue(cmd.defaultParameter.containerPickupObjectType, out outCmd))
                        {
                            // This increments the command object the item itself returned.
                            outCmd.defaultParameter.showAmount++;
                        }
                        else
                        {
                            unique.Add(cmd.defaultParameter.containerPickupObjectType, cmd);
                        }
                    }
                    else
                    {
                        if (!returnedCommands.Exists(listCommand => listCommand.type == cmd.type))
                            returnedCommands.Add(cmd);
                    }
                }
            }
            returnedCommands.AddRange(unique.Values);
        }
    }

    private void AddCommandsForCarryableObject(List<Unit.Command> returnedCommands)
    {
        CarryableObject carryable = GetComponent<CarryableObject>();

        // Carried objects and objects that are part of another offer nothing here.
        if (carryable && carryable.currentState != CarryableObject.State.Carried && carryable.currentState != CarryableObject.State.PartOfOther)
        {
            Unit.Command[] commands = carryable.GetAvailableCommands();
            foreach (Unit.Command command in commands)
            {
                returnedCommands.Add(command);
            }
        }
    }

    private void AddCommandsForBurningObject(Vector3 pointOfCommand, List<Unit.Command> returnedCommands)
    {
        BurningObject burnable = GetComponent<BurningObject>();
        if (burnable)
        {

            // Above smoking temperature one Extinguish aimed at the clicked point is added; at or
            // below it every Extinguish is removed, including one from availableCommandTypes.
            if (burnable.temperature > burnable.burningMaterial.smokingTemperature)
            {
                if (!returnedCommands.Exists(listCommand => listCommand.type == Unit.CommandType.Extinguish))
                {
                    returnedCommands.Add(new Unit.Command(Unit.CommandType.Extinguish, new Unit.CommandParameter(pointOfCommand, gameObject)));
                }
            }
            else
            {
                returnedCommands.RemoveAll(cmd => cmd.type == Unit.CommandType.Extinguish);
            }
        }
    }

    private void AddCommandsForAccidentVehicle(List<Unit.Command> returnedCommands)
    {
        Fireman fireman = null;
        // A fireman is only considered when exactly one unit is selected.
        if (SelectionSystem.Instance.Selected.Count == 1)
        {
            fireman = SelectionSystem.Instance.Selected[0].GetComponent<Fireman>();
        }

        AccidentVehicle accidentVehicle = GetComponent<AccidentVehicle>();
        if (accidentVehicle)
        {
            // One stage is offered at a time: Examine until examined, then TriageVehicle until
            // triaged, then the hydraulic rescue tool until opened, the last only for a lone
            // selected fireman carrying the object with id 8.
            if (!accidentVehicle.hasBeenExamined)
            {
                returnedCommands.Add(new Unit.Command(Unit.CommandType.Examine, null));
            }
            else if (!accidentVehicle.hasBeenTriaged)
            {
                returnedCommands.Add(new Unit.Command(Unit.CommandType.TriageVehicle, null));
            }
            else if (!accidentVehicle.hasBeenOpened && fireman && fireman.carriedObject && fireman.carriedObject.id == 8)
            {
                returnedCommands.Add(new Unit.Command(Unit.CommandType.UseHydraulicRescueTool, null));
            }
        }
    }

    private void AddCommandsForFiretruck(List<Unit.Command> returnedCommands)
    {
        FireTruck truck = GetComponent<FireTruck>();
        if (truck)
        {
            // GetInVehicle is offered only while the truck has room.
            if (truck.RoomForFireman())
            {
                returnedCommands.Add(new Unit.Command(Unit.CommandType.GetInVehicle, new Unit.CommandParameter(transform.position, gameObject)));
            }
            AddCommandsForSelectedFiretruck(returnedCommands, truck);
        }
    }

    private void AddCommandsForSelectedFiretruck(List<Unit.Command> returnedCommands, FireTruck truck)
    {
        // A selected truck also offers unloading personnel, hospital transport and returning to
        // station.
        if (truck.Selected)
        {
            returnedCommands.Add(new Unit.Command(Unit.CommandType.ExitPersonnel, new Unit.CommandParameter(transform.position, gameObject)));
            returnedCommands.Add(new Unit.Command(Unit.CommandType.TransportToHospital, new Unit.CommandParameter(transform.position, gameObject)));
            returnedCommands.Add(new Unit.Command(Unit.CommandType.ReturnToStation, new Unit.CommandParameter(transform.position, gameObject)));
        }
    }

    private void AddCommandsForStretcher(List<Unit.Command> returnedCommands)
    {
        Stretcher stretcher = GetComponent<Stretcher>();
        // Only a stretcher that carries a patient lets a unit take its other end.
        if (stretcher && stretcher.PatientCarried)
        {
            returnedCommands.Add(new Unit.Command(Unit.CommandType.TakeOtherEndOfStretcher, new Unit.CommandParameter(stretcher.transform.position, stretcher.gameObject)));
        }
    }

    private void AddCommandsForPatient(List<Unit.Command> returnedCommands)
    {
        // The patient may sit anywhere in this object's hierarchy; a patient already targeted by a
        // unit offers nothing.
        AbstractPatient patient = transform.GetComponentInHierarchy<AbstractPatient>();
        if (patient && patient.IsTargetedBy == null)
        {
            if (patient.Seating)
            {
                AccidentVehicle accidentVehicle = GetComponent<AccidentVehicle>();
                if (patient.Triaged)
                {
                    // A seated, triaged patient can be extracted unless seated in an accident
                    // vehicle not yet opened; the command aims at the seat's extraction point.
                    if (accidentVehicle == null || (accidentVehicle != null && accidentVehicle.hasBeenOpened))
                    {
                        returnedCommands.Add(new Unit.Command(Unit.CommandType.ExtractVictimFromVehicle, new Unit.CommandParameter(patient.Seating.extractAnimationPoint.position, patient.gameObject)));
                    }
                }
            }
            else
            {
                if (!patient.Triaged)
                {
                    returnedCommands.Add(new Unit.Command(Unit.CommandType.Triage, null));
                }
            }

            // A carryable patient that is not on the ground clears every command gathered so far,
            // including those from earlier steps and the configured types.
            if (patient.GetComponent<CarryablePatient>() && patient.GetComponent<CarryablePatient>().currentState != CarryableObject.State.OnGround)
            {
                returnedCommands.Clear();
            }
        }
    }

    private void AddCommandsForWaterSupply(List<Unit.Command> returnedCommands)
    {
        WaterSupply waterSupply = GetComponent<WaterSupply>();
        if (waterSupply)
        {
            // A supply with a coupler attached only offers detaching; otherwise it offers
            // attaching, plus refilling when this object is also a selected fire truck holding
            // less water than it started with.
            if (waterSupply.AttachedMainCoupler)
            {
                returnedCommands.Add(new Unit.Command(Unit.CommandType.DetachHoseFromSupply, new Unit.CommandParameter(waterSupply.attachPoint.position, waterSupply.gameObject)));
            }
            else
            {
                returnedCommands.Add(new Unit.Command(Unit.CommandType.AttachHoseToSupply, new Unit.CommandParameter(waterSupply.attachPoint.position, waterSupply.gameObject)));
                FireTruck truck = GetComponent<FireTruck>();
                if (truck && truck.Selected && waterSupply.waterAmount < waterSupply.StartingWaterAmount)
                {
                    returnedCommands.Add(new Unit.Command(Unit.CommandType.RefillWater, new Unit.CommandParameter(transform.position, gameObject)));
                }
            }
        }
    }
}
