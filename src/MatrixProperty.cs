/// <summary>
/// Chooses one axis of a matrix, either its Row or its Column.
/// </summary>
public enum MatrixProperty
{
    Row,
    Column
}
