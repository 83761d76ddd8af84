/*
 * Declares a class holding a Motor, an int field and a string field.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.Proceso
{
    public class HilosPeticion
    {
        #region miembros
        Motor Motor;
        int iMaxPeticiones;
        string sPropietario;
        #endregion 

    }
}
