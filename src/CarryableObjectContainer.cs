/*
 * Vehicle storage made of sub-containers that hold carryable objects. Init, run from Awake,
 * creates one instance per prefab slot, marks it InStorage, deactivates it and counts instances
 * per concrete type into MaxAmountOf and AmountOf. Those dictionaries then decide which
 * sub-container accepts a type. TakeObjectOfType and AddObject keep AmountOf and slot use in step,
 * while pickup and place positions come from the chosen sub-container's closest position to a
 * source transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarryableObjectContainer : MonoBehaviour
{
	public SubContainer[] containers;

	public List<CarryableObject> AllObjects()
	{
		List<CarryableObject> list = new List<CarryableObject>();
		foreach (SubContainer subContainer in this.containers)
		{
			for (int j = 0; j < subContainer.ObjectsInside.Length; j++)
			{
				if (subContainer.ObjectsInside[j])
				{
					list.Add(subContainer.ObjectsInside[j]);
				}
			}
		}
		return list;
	}

    void Awake()
    {
        this.Init();
    }

	public void Init()
	{
		// With no sub-containers nothing is created; the other methods iterate containers without
		// this check.
		if (this.containers == null)
		{
			return;
		}
		this.CheckContainerFields();
		for (int i = 0; i < this.containers.Length; i++)
		{
			SubContainer subContainer = this.containers[i];
			// Slots match the prefab array one to one; a null prefab leaves its slot empty from
			// the start.
			subContainer.ObjectsInside = new CarryableObject[this.containers[i].objectsInsidePrefabs.Length];
			for (int j = 0; j < subContainer.objectsInsidePrefabs.Length; j++)
			{
				if (subContainer.objectsInsidePrefabs[j])
				{
					CarryableObject carryableObject = Object.Instantiate(subContainer.objectsInsidePrefabs[j], base.transform.position, base.transform.rotation) as CarryableObject;
					carryableObject.transform.parent = null;
					subContainer.ObjectsInside[j] = carryableObject;
					subContainer.ObjectsInside[j].lastStorage = this;
					subContainer.ObjectsInside[j].currentState = CarryableObject.State.InStorage;
					subContainer.ObjectsInside[j].gameObject.SetActive(false);
					// Counts are per exact runtime type; for example, two stretcher prefabs give
					// MaxAmountOf 2 and AmountOf 2 for that type.
					if (!subContainer.MaxAmountOf.ContainsKey(subContainer.ObjectsInside[j].GetType()))
					{
						subContainer.MaxAmountOf.Add(subContainer.ObjectsInside[j].GetType(), 1);
						subContainer.AmountOf.Add(subContainer.ObjectsInside[j].GetType(), 1);
					}
					else
					{
						subContainer.MaxAmountOf[subContainer.ObjectsInside[j].GetType()]++;
						subContainer.AmountOf[subContainer.ObjectsInside[j].GetType()]++;
					}
				}
			}
		}
	}

	void CheckContainerFields()
	{
		foreach (var container in this.containers)
		{
			for (int j = 0; j < container.objectsInsidePrefabs.Length; j++)
			{
				if (container.objectsInsidePrefabs[j] == null)
				{
					Debug.LogError("Vehicle is missing carryable objects from it's container, check the prefab and add links or reduce array sizes.");
				}
			}
		
			for (int j = 0; j < container.location.Length; j++) {
				for (int k = 0; k < container.location[j].doors.Length; k++) {
					if (container.location[j].doors[k] == null) {
						Debug.LogError ("Vehicle container is missing door(s) from the prefab!");
					}
				}
			}
		}
	}

	public void TweenContainerDoor(CarryableObject carryObject, Transform source, SubContainerLocation.Action action)
	{
		SubContainerLocation closestLocation = this.GetClosestLocation(carryObject, source);
		if(closestLocation == null) {
			return;
		}
		closestLocation.HandleDoorTweens (action);
	}

	public SubContainerLocation GetClosestLocation(CarryableObject carryObject, Transform source)
	{
		SubContainer containerWithCarryableObject = this.GetContainerWithCarryableObject(carryObject);
		if (containerWithCarryableObject == null)
		{
			return null;
		}
		return containerWithCarryableObject.GetClosestLocation(source);
	}

	public SubContainer GetContainerWithCarryableObject(CarryableObject carryObject)
	{
		if (carryObject == null)
		{
			return null;
		}
		// The first sub-container that lists the exact type wins, so a type split across
		// sub-containers is always routed to the earliest one.
		for (int i = 0; i < this.containers.Length; i++)
		{
			SubContainer subContainer = this.containers[i];
			if (subContainer.MaxAmountOf.ContainsKey(carryObject.GetType()))
			{
				return subContainer;
			}
		}
		return null;
	}

	public bool HasSpaceForObject(CarryableObject carry)
	{
		SubContainer containerWithCarryableObject = this.GetContainerWithCarryableObject(carry);
		if (carry == null || containerWithCarryableObject == null)
		{
			return false;
		}
		int num;
		if (containerWithCarryableObject.AmountOf.TryGetValue(carry.GetType(), out num))
		{
			// Both checks must pass: the type count must be below its maximum and a slot must be
			// empty.
			if (num >= containerWithCarryableObject.MaxAmountOf[carry.GetType()])
			{
				return false;
			}
		}
		else
		{
			return false;
		}
		for (int i = 0; i < containerWithCarryableObject.ObjectsInside.Length; i++)
		{
			if (containerWithCarryableObject.ObjectsInside[i] == null)
			{
				return true;
			}
		}
		return false;
	}

	public void AddObject(CarryableObject carry)
	{
		// Assumes a sub-container exists for the type; if no slot is free, nothing is stored and
		// AmountOf is unchanged.
		SubContainer containerWithCarryableObject = this.GetContainerWithCarryableObject(carry);
		for (int i = 0; i < containerWithCarryableObject.ObjectsInside.Length; i++)
		{
			if (containerWithCarryableObject.ObjectsInside[i] == null)
			{
				containerWithCarryableObject.AmountOf[carry.GetType()]++;
				containerWithCarryableObject.ObjectsInside[i] = carry;
				break;
			}
		}
	}

	public CarryableObject GetObjectOfType(System.Type type)
	{
		for (int i = 0; i < this.containers.Length; i++)
		{
			SubContainer subContainer = this.containers[i];
			// Searches the prefab references rather than the stored instances, so the result is a
			// prefab and is not removed from storage.
			for (int j = 0; j < subContainer.objectsInsidePrefabs.Length; j++)
			{
				if (subContainer.objectsInsidePrefabs[j] && subContainer.objectsInsidePrefabs[j].GetType() == type)
				{
					if (type != typeof(Stretcher) || !(subContainer.objectsInsidePrefabs[j] as Stretcher).PatientCarried)
					{
						return subContainer.objectsInsidePrefabs[j];
					}
				}
			}
		}
		return null;
	}

	public CarryableObject TakeObjectOfType(System.Type type)
	{
		for (int i = 0; i < this.containers.Length; i++)
		{
			SubContainer subContainer = this.containers[i];
			for (int j = 0; j < subContainer.ObjectsInside.Length; j++)
			{
				if (subContainer.ObjectsInside[j] && subContainer.ObjectsInside[j].GetType() == type)
				{
					// A stretcher that is carrying a patient is skipped, so a free one of the same
					// type can be taken instead.
					if (type != typeof(Stretcher) || !(subContainer.ObjectsInside[j] as Stretcher).PatientCarried)
					{
						// The instance stays inactive; the caller's PickedUpBy activates it.
						subContainer.AmountOf[type]--;
						CarryableObject result = subContainer.ObjectsInside[j];
						subContainer.ObjectsInside[j] = null;
						return result;
					}
				}
			}
		}
		return null;
	}

	public Vector3 GetPickupLocation(CarryableObject carryObject, Transform source)
	{
		SubContainer containerWithCarryableObject = this.GetContainerWithCarryableObject(carryObject);
		return containerWithCarryableObject.GetClosestPosition(source);
	}

	public Vector3 GetPickupLocation(System.Type containerPickupObjectType, Transform source)
	{
		// The prefab is only used to pick the sub-container by type.
		CarryableObject objectOfType = this.GetObjectOfType(containerPickupObjectType);
		return this.GetPickupLocation(objectOfType, source);
	}

	public Vector3? GetPlaceLocation(CarryableObject carryObject, Transform source)
	{
		SubContainer containerWithCarryableObject = this.GetContainerWithCarryableObject(carryObject);
		if (containerWithCarryableObject != null)
		{
			return new Vector3?(containerWithCarryableObject.GetClosestPosition(source));
		}
		// Null tells the caller that this container has no sub-container for the object's type.
		return null;
	}
}
