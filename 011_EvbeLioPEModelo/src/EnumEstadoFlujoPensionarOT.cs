namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Estado del flujo de pensionar de la vinculación del pensionado. INCOMPLETO es el 4 que el reverso de
    /// nómina de la pensión pone en la vinculación.
    /// </summary>
    public enum EnumEstadoFlujoPensionarOT
    {
        INCOMPLETO = 4
    }
}
