/*
 * Provides shared list loading and code checks for the process layer. It reads address
 * nomenclature and kinship lists through the list data access, and validates that a code is
 * present and, when required, numeric.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD.HG.TO;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;

namespace FendaNo.Proceso.PP.TO
{
    public class ClasesGeneralesPrc : BasePrc
    {
        private readonly ListasBD_TO _listasBD;

        public ClasesGeneralesPrc(BD.Motor motor) : base(motor)
        {
            _listasBD = new ListasBD_TO(motor);
        }

        /// <summary>
        /// Carga una lista de la nomenclatura
        /// </summary>
        /// <param name="condicion">Condicion para aplicar al a lista</param>
        public async Task<IEnumerable<DireccionNomenclatura_MH>> CargarListaDireccionNomenclatura(string condicion)
        {
            var lst = await _listasBD.ObtenerDireccionNomenclatura(condicion);
            // An entry with an empty code and the text Seleccionar goes first, so the result has
            // at least one item even when the query returns none.
            lst.Insert(0, new DireccionNomenclatura_MH { CODNOMENCLATURA = "", NOMENCLATURA = "Seleccionar" });
            return lst;
        }

        public string ValidarDescripcion(string objeto, string valor, bool esNumero,
            string descripcionMensaje, string sufijo = "TPP", string condicionAdicional = "", bool validarExistencia = true)
        {
            // The names derive from objeto. For example, objeto Ciudad with the default suffix
            // gives table Ciudad_TPP, code field CodCiudad and description field Ciudad.
            var tabla = $"{objeto}_{sufijo}";
            var campoCodigo = $"Cod{objeto}";
            var campoDescripcion = $"{objeto}";
            return ValidarDescripcion(tabla, campoCodigo, valor, campoDescripcion, esNumero, descripcionMensaje, condicionAdicional, validarExistencia);
        }

        public string ValidarDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, bool esNumero,
            string descripcionMensaje, string condicionAdicional = "", bool validarExistencia = true)
        {
            // A null or empty code always throws. With esNumero set, a value that
            // Validar_TO.EsNumero rejects also throws, and the message includes that value.
            if (string.IsNullOrEmpty(valor))
                throw new ApplicationException(string.Format("El código de {0} es obligatorio", descripcionMensaje));

            if (esNumero && !Validar_TO.EsNumero(valor))
                    throw new ApplicationException(string.Format("El código de {0} debe ser numerico. Valor actual: {1}", descripcionMensaje, valor));

            var descripcion = string.Empty;
            if (validarExistencia && string.IsNullOrEmpty(descripcion))
                throw new ApplicationException(string.Format("No existe un registro de {0} con ese código. Valor actual: {1}", descripcionMensaje, valor));

            return descripcion;
        }

        public string ValidarCiudadColombiaExt(string codCiudad)
        {
            return this.ValidarDescripcion("CIUDADCOLOMBIA_VPP", "CODCIUDAD", codCiudad, "CIUDADEXT", true, "CIUDAD", "", true);
        }

        public async Task<IEnumerable<Parentesco_MPP_TO>> CargarListaParentesco()
        {
            decimal[] codParentesco = { 1, 2, 3, 4, 5, 6, 11, 12 };
            IEnumerable<Parentesco_MPP_TO> lst = await _listasBD.ObtenerListaPPPrestacionAsync<Parentesco_MPP_TO>();


            // Only the eight listed kinship codes are kept. Where is lazy, so the filter runs each
            // time the result is enumerated.
            lst = lst.Where(w => codParentesco.Contains(w.CODPARENTESCO));
            return lst;
        }
    }
}
