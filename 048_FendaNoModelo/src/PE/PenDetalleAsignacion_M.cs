using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Assignment detail of a pension case: the user it was handed to (PrestacionEconomicaBD.ObtenerUsuarioRepartoAux).
    /// </summary>
    public class PenDetalleAsignacion_M
    {
        public decimal CODDETALLEASIGNACION { get; set; }
        public decimal CODREGISTROUSUARIO { get; set; }
        public string USUARIOREPARTO { get; set; }
    }
}
