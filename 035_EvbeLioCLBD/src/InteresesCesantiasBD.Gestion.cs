using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Data.Entity;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.CL.BD.Contexto;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class InteresesCesantiasBD : BaseBD
    {
        #region GESTIÓN GALBEDEX

        /// <summary>
        /// Obtiene el valor de la Novedad en Galbedex
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="codFactor"></param>
        /// <returns></returns>
        public decimal ValorNovedadGalbedex(decimal codEmpleado, string codFactor = "")
        {
            // codEmpleado is matched against CODNOVPERIODICA. Only novelties whose factor has
            // APLICAINTCESANTIAS "S" and whose ESTADO is "R" count. A blank or whitespace
            // codFactor sums every factor.
            var lista = (from np in _contexto.NovPeriodica_MFM
                         join f in _contexto.Factor_MFM on np.CODFACTOR equals f.CODFACTOR
                         where np.CODNOVPERIODICA == codEmpleado
                                && f.APLICAINTCESANTIAS == "S"
                                && np.ESTADO == "R"
                                && (string.IsNullOrWhiteSpace(codFactor) || np.CODFACTOR == codFactor)
                         select np
                  ).ToList();

            if (lista.Any())
                return lista.Sum(x => x.VALOR ?? 0);

            // With no matching novelty the result is 0, not null.
            return 0;
        }

        #endregion

        #region GESTIÓN PARAMETROS

        /// <summary>
        /// Obtiene el código de salida del alias numérico para la entrada indicada
        /// </summary>
        /// <param name="codAliasNumero"></param>
        /// <param name="codEntrada"></param>
        /// <returns></returns>
        public string ObtenerAliasSalida(string codAliasNumero, string codEntrada)
        {
            var parametros = new List<object>();
            // The list filled by Motor.CrearParamEF is passed along with this text when the query
            // runs.
            string consulta = $@"SELECT CODSALIDA
                FROM ALIASNUMERODET_TH
                WHERE CODALIASNUMERO = {Motor.CrearParamEF(parametros, codAliasNumero)}
                AND CODENTRADA = {Motor.CrearParamEF(parametros, codEntrada)}";

            // Returns null when no row matches, and the first row when several match.
            return _contexto.Database.SqlQuery<string>(consulta, parametros.ToArray()).FirstOrDefault();
        }

        #endregion



        #region GESTIÓN ASIGNADO

        /// <summary>
        /// Obtiene los AsignadoIntCesantias pendientes de liquidar
        /// </summary>
        /// <param name="codCronogramaTexto"></param>
        /// <returns></returns>
        public List<AsignadoIntCesantias_MFM> SeleccionarParaLiquidarLista(string codCronogramaTexto)
        {
            return _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODCRONOGRAMA == codCronogramaTexto && (x.CODESTADOASIGNADO == 4 || x.CODESTADOASIGNADO == 2)).ToList();
        }

        /// <summary>
        ///  Obtiene los AsignadoIntCesantias para reportar
        /// </summary>
        /// <returns></returns>
        public List<AsignadoIntCesantias_MFM> SeleccionarParaReportarLista(string codCronogramaTexto)
        {
            // Adds state 7 to the states used for liquidation, ordered by NUMVINCULACION.
            return _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODCRONOGRAMA == codCronogramaTexto && (x.CODESTADOASIGNADO == 4 || x.CODESTADOASIGNADO == 2 || x.CODESTADOASIGNADO == 7)).OrderBy(x => x.NUMVINCULACION).ToList();
        }

        /// <summary>
        /// Obtiene lista de asignados con estado liquidado
        /// </summary>
        /// <param name="codCronogramaTexto"></param>
        /// <returns></returns>
        public List<AsignadoIntCesantias_MFM> SeleccionarParaConsultarLista(string codCronogramaTexto)
        {
            return _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODCRONOGRAMA == codCronogramaTexto && x.CODESTADOASIGNADO == 7).ToList();
        }

        #endregion

        #region GESTIÓN VARIABLEDET

        /// <summary>
        /// Obtiene el valor de la variable en la fecha especificada
        /// </summary>
        /// <param name="codVariable"></param>
        /// <param name="fecha"></param>
        /// <returns></returns>
        public VariableDet_MFM SeleccionarVariableDet(string codVariable, DateTime fecha)
        {
            // Bounds are inclusive and a null FECHAFIN leaves the range open. If ranges overlap,
            // which match is returned is not fixed.
            return _contexto.VariableDet_MFM.FirstOrDefault(x => x.CODVARIABLE == codVariable && x.FECHAINI <= fecha && (!x.FECHAFIN.HasValue || x.FECHAFIN.Value >= fecha));
        }

        #endregion

        #region GESTIÓN FNA

        /// <summary>
        /// Obtiene registros de pago de cesantías FNA
        /// </summary>
        /// <param name="codTipoDocumento"></param>
        /// <param name="numeroDocumento"></param>
        /// <returns></returns>
        public List<FNA_MCL> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            return _contexto.FNA_MCL.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento).ToList();
        }

        /// <summary>
        /// Obtiene lista de registros de FNADet
        /// </summary>
        /// <param name="numeroDocumento"></param>
        /// <returns></returns>
        public List<FNADet_MCL> SeleccionarRegistrosFNADet(decimal numeroDocumento)
        {
            return this._contexto.FNADet_MCL.Where(x => x.NUMERODOCUMENTO == numeroDocumento).ToList();
        }

        /// <summary>
        /// Elimina los registros de FNADet por numeroDocumento
        /// </summary>
        /// <param name="numeroDocumento"></param>
        public void EliminarRegistrosFNADet(decimal numeroDocumento)
        {
            var lista = SeleccionarRegistrosFNADet(numeroDocumento);
            // This only marks the rows as deleted; they are removed when the context is saved.
            _contexto.FNADet_MCL.RemoveRange(lista);
        }

        /// <summary>
        /// Inserta registros de FNADet
        /// </summary>
        /// <param name="registros"></param>
        public void InsertarFNADet(List<FNADet_MCL> registros, decimal numeroDoc)
        {
            // Eliminar los registros de FNADet en caso de que ya existan
            var lista = _contexto.FNADet_MCL.Where(x => x.NUMERODOCUMENTO == numeroDoc).ToList();
            if(lista.Any())
                _contexto.FNADet_MCL.RemoveRange(lista);

            // Obtener el ultimo identificador incremental
            decimal ultimoId = 0;
            // The guard is needed because Max over an empty table throws. Max reads stored rows,
            // including those only marked for removal, so new ids stay above them.
            if(_contexto.FNADet_MCL.Any())
                ultimoId = _contexto.FNADet_MCL.Max(x => x.CODFNADET);

            // Insertar en la base de datos y aumentando el ID incremental
            foreach (var item in registros)
            {
                // Ids continue from the stored maximum; for example, with a maximum of 40, three
                // records get 41, 42 and 43.
                ultimoId++;
                item.CODFNADET = ultimoId;
                _contexto.FNADet_MCL.Add(item);
                // Each item is saved on its own, and the first save also commits the removal
                // queued above. With an empty list nothing is saved here, so that removal stays
                // pending in the context.
                _contexto.SaveChanges();
            }
        }

        #endregion
    }
}
