/*
 * Passes a vinculación number and an optional connection string unchanged to VinculacionBD_TO, and
 * returns the docente information it reads.
 */
using FendaNo.BD.PP.TO;
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Proceso.PE.TO;

public class VinculacionPrc : BasePrc
{
    private readonly VinculacionBD_TO _vinculacionBD;

    public VinculacionPrc(BD.Motor motor) : base(motor)
    {
        _vinculacionBD = new VinculacionBD_TO(motor);
    }

    public Docente_MPP SeleccionarInfoDocente(decimal NumVinculacion, string cadenaConexion = "")
    {
        return _vinculacionBD.SeleccionarInfoDocente(NumVinculacion, cadenaConexion);
    }

}
