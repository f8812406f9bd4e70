namespace FenroTo {
/// <summary>
/// Naming callback facility
/// </summary>
public delegate string ObjectNamingCallback(object value);
}
