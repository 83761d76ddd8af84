/*
 * Implements a closed set of action descriptors as static readonly instances of a class whose
 * constructor is private, so no other code can create more. Each instance bundles an Estado code,
 * an Objeto name, a Permiso value and two validation flags, all fixed at construction.
 */
namespace EvbeLio.PE.Modelo
{
    public class ValidarAccionOTEnum
    {
        public static readonly ValidarAccionOTEnum AprobarValDoc = new ValidarAccionOTEnum("ACCHWSOL", "OtrosTramitesAprobar", "U", true, false);
        /// <summary>
        /// Has the same arguments as AprobarValDoc but is a separate object. This class does not
        /// override Equals, so the two compare unequal and can be told apart only by reference.
        /// </summary>
        public static readonly ValidarAccionOTEnum DevolverValDoc = new ValidarAccionOTEnum("ACCHWSOL", "OtrosTramitesAprobar", "U", true, false);
        #region ESTADO EN SUSTANCIACION 
        public static readonly ValidarAccionOTEnum EditarSus = new ValidarAccionOTEnum("ACCHWAPR", "PrestacionOT", "U", false, false);
        public static readonly ValidarAccionOTEnum AprobarSus = new ValidarAccionOTEnum("ACCHWAPR", "OtrosTramitesAprobar", "U", true, true);
        public static readonly ValidarAccionOTEnum DevolverSus = new ValidarAccionOTEnum("ACCHWAPR", "OtrosTramitesAprobar", "U", true, false);
        public static readonly ValidarAccionOTEnum RechazarSus = new ValidarAccionOTEnum("ACCHWAPR", "OtrosTramitesAprobar", "U", true, false);

        #endregion

        public string Estado { get; }
        public string Objeto { get; }
        public string Permiso { get; }

        public bool ValidarEscalamiento { get; }
        public bool ValidarAprobacion { get; }

        private ValidarAccionOTEnum(string estado, string objeto, string permiso, bool validarEscalamiento, bool validarAprobacion)
        {
            Estado = estado;
            Objeto = objeto;
            Permiso = permiso;
            ValidarEscalamiento = validarEscalamiento;
            ValidarAprobacion = validarAprobacion;
        }
    }
}
