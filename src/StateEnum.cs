/// <summary>
/// ENUM : StateEnum
/// PURPOSE : The application states, one for each StateBase subclass.
/// </summary>

public enum StateEnum
{
	Menu,
	Game,
}
