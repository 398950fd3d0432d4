/// <summary>
/// Topics the help system can show, grouped by gameplay area; None comes first, so it is the enum's
/// default value of zero.
/// </summary>
public enum HelpTopic
{
	None,
	ItemPlacement,
	SupportEms,
	ManagementMode,
	Events,
	Alerts,
	Jobs,
	Maintenance,
	CharacterInfo,
	Economy,
	Props,
	Firefighting,
	FireHose,
	HighPressureHose,
	FireExtinguisher,
	Vehicles,
	WaterTender,
	DryPowderTender,
	FoamTender,
	Treatment,
	Transporting,
	DispatchMode,
	Gear,
	TrafficMission,
	Triage,
	SupportFire,
	SupportAmbulance,
	SupportUnits
}
