/*
 * Groups the view models of auxilio acts: headers carrying the benefit, subtype and employee with
 * a list of act items, a recourse model, and a detail model for working on one act with its steps
 * and action flags.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    #region Auxilio Acto
    /// <summary>
    /// Matches AuxilioActo_M_TO plus MostrarAceptaTerminos; the list is not initialized, so it is
    /// null until assigned.
    /// </summary>
    public class AuxilioActoEL_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public List<AuxilioActoItem_M_TO> AuxilioActoLista { get; set; }
        public string MostrarAceptaTerminos { get; set; }
    }

    public class AuxilioRecurso_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioActo { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// Items use AuxilioRecurso_MPE, not a _TO type, and the list starts null.
        /// </summary>
        public List<AuxilioRecurso_MPE> AuxilioRecursoLista { get; set; }
    }

    public class AuxilioActo_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public List<AuxilioActoItem_M_TO> AuxilioActoLista { get; set; }
    }

    public class AuxilioActoItem_M_TO
    {
        public decimal CodAuxilioActo { get; set; }
        public AuxilioActo_MPE AuxilioActo { get; set; }
        public string Paso { get; set; }
        public string EsPasoFinal { get; set; }
        /// <summary>
        /// Defaults to the Nombre of PrestacionCarpetaEnum_TO.Auxilio, read when the item is
        /// constructed, so a later reassignment of that static field does not alter existing items.
        /// </summary>
        public string Carpeta { get; set; } = PrestacionCarpetaEnum_TO.Auxilio.Nombre;
        public string Estado { get; set; }
        public string EstadoAADet { get; set; }
        /// <summary>
        /// The Mostrar values are strings, not bools, so checks on them compare text.
        /// </summary>
        public string MostrarAprobarActo { get; set; }
        public string MostrarRecurso { get; set; }
        public ActoNotifAuxilio_MPE ActoNotifAuxilio { get; set; }
        public string EstadoNotificacion { get; set; }
    }

    public class AuxilioActoDet_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioActo { get; set; }
        /// <summary>
        /// The trailing m in CodSubTipoPrestacionm differs from CodSubTipoPrestacion in the sibling
        /// types, so code copying between these types must map this name explicitly.
        /// </summary>
        public decimal CodSubTipoPrestacionm { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Empleado { get; set; }
        public PeticionArchivo_M_TO PeticionArchivo { get; set; }
        public List<AuxilioActoDetItem_M_TO> AuxilioActoDetLista { get; set; }
        /// <summary>
        /// Holds one step row apart from the rows in AuxilioActoDetLista.
        /// </summary>
        public AuxilioActoDet_MPE_TO AuxilioActoDetActual { get; set; }
        public string UsuarioAsignado { get; set; }
        /// <summary>
        /// Guardar, AsignarAGalbedex, Firmar and Continuar are plain bools that default to false.
        /// </summary>
        public bool Guardar { get; set; }
        public bool AsignarAGalbedex { get; set; }
        public bool Firmar { get; set; }
        public bool Continuar { get; set; }
        /// <summary>
        /// Also a plain bool, false unless set.
        /// </summary>
        public bool PuedeReiniciarPeticion { get; set; }
    }
    #endregion
}
