// The Rewired map categories that can be switched on and off; the names match the categories in
// the input actions
public enum InputMap
{
    Luna,
    Dialogue,
    UI
}
