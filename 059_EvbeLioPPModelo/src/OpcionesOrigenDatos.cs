namespace EvbeLio.PP.Modelo
{
    /// <summary>Origen de los datos de una operación (código supuesto)</summary>
    public enum OpcionesOrigenDatos
    {
        Archivo = 1
    }
}
