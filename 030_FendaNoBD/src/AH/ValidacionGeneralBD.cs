/*
 * Reads general validation entries and chosen configuration values through the AH context taken
 * from the Motor, turning database rows into model items or a lookup dictionary.
 */
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.AH
{
    public class ValidacionGeneralBD : BaseBD
    {
        private readonly AHContexto _AHcontexto;

        public ValidacionGeneralBD(Motor motor) : base(motor)
        {
            _AHcontexto = motor.AHContexto;
        }

        public List<ValidacionGeneralItem_M> CargarValidacionGeneralLista()
        {
            // Each row becomes one item holding only its type and identifier, and ToList runs the
            // query at once.
            return _AHcontexto.ValidacionGeneral_MH.Select(x => new ValidacionGeneralItem_M
            {
                Tipo = x.TIPO,
                Identificador = x.IDENTIFICADOR
            }).ToList();
        }

        /// <summary>
        /// Codes with no matching row are left out of the result, and two rows sharing a code make
        /// ToDictionary throw ArgumentException.
        /// </summary>
        public Dictionary<string, System.Tuple<string, string>> CargarConfiguracion2Lista(IEnumerable<string> codConfiguracionLista)
        {
            return _AHcontexto.Configuracion2_MH
                .Where(x => codConfiguracionLista.Contains(x.CODCONFIGURACION))
                .ToDictionary(x => x.CODCONFIGURACION, x => new System.Tuple<string, string>(x.CONFIGURACION, x.DESCRIPCION));
        }
    }
}
