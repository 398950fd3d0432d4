/* Stand-in for Windows' user32.dll on Linux: only GetForegroundWindow, which the main menu
   (src/MainMenuGUIManager.cs) calls through DllImport to notice a change of window focus.
   There is one window here, so it always gives the same non-zero handle. The build compiles
   this with the machine's cc (see the BuildUser32StandIn target in Game.csproj). */

void *GetForegroundWindow(void)
{
	return (void *)1;
}
