namespace BlankApp.Enums;

/// <summary>
/// Band filter types (GFQModel.PEQ_T): peaking, low shelf and high shelf.
/// </summary>
public enum GQFType
{
    PEQ = 1,
    LSH = 2,
    HSH = 3
}
