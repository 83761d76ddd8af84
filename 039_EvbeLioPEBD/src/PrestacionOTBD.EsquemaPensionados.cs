using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Datos de la pensión de un pensionado para otros trámites, que PensionadoPrc.AccionEsquemaPensionados consulta en el esquema de pensionados.
    /// </summary>
    public partial class PrestacionOTBD
    {
        private const string PENSIONADO_OT_DATOS = "SELECT P.NUMERORADICACIONFER AS NumeroRadicado, CAST(NULL AS DATE) AS FechaRadicado, P.NUMERORESOLUCION AS NumeroActo, P.FECHARESOLUCION AS FechaActo, CAST(NULL AS DATE) AS FechaNotificacion, P.FECHASTATUS AS FechaStatus, P.MESADAFECHASTATUS AS ValorStatus, P.FECHAEFECTIVA AS FechaEfectividad, P.MESADAFECHAEFECTIVA AS ValorMesada, P.IDENTIFICADOR AS IdentificadorRef, PE.NUMVINCULACION AS NumVinculacionRef, P.CODPENSION AS CodPension, PE.CODPENSIONTIPO AS CodTipoPension"
            + " FROM PENSION_TPP P INNER JOIN PENSIONADO_TPP PE ON PE.CODPENSION = P.CODPENSION";

        /// <summary>Datos de la pensión del pensionado de la vinculación; null si no tiene</summary>
        public PensionadoOTDatos ObtenerPensionadoOTDatos(decimal numVinculacionRef)
        {
            var parametros = new List<object>();
            string consulta = PENSIONADO_OT_DATOS + " WHERE PE.NUMVINCULACION = " + Motor.CrearParamEF(parametros, numVinculacionRef);
            return _contexto.Database.SqlQuery<PensionadoOTDatos>(consulta, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>Datos de la pensión con el número de radicado dado; null si no existe</summary>
        public PensionadoOTDatos ObtenerPensionadoOTDatos(string numeroRadicado)
        {
            var parametros = new List<object>();
            string consulta = PENSIONADO_OT_DATOS + " WHERE P.NUMERORADICACIONFER = " + Motor.CrearParamEF(parametros, numeroRadicado);
            return _contexto.Database.SqlQuery<PensionadoOTDatos>(consulta, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>Datos de las pensiones del documento y del tipo de prestación</summary>
        public List<PensionadoOTDatos> ObtenerListaPensionadoOTDatos(string numDocumento, decimal codTipoDocumento, decimal codTipoPrestacion)
        {
            var parametros = new List<object>();
            string consulta = PENSIONADO_OT_DATOS + " INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = PE.CODEMPLEADO WHERE E.NUMDOCUMENTO = " + Motor.CrearParamEF(parametros, numDocumento)
                + " AND E.CODTIPODOCUMENTO = " + Motor.CrearParamEF(parametros, codTipoDocumento) + " AND P.CODTIPOPRESTACION = " + Motor.CrearParamEF(parametros, codTipoPrestacion);
            return _contexto.Database.SqlQuery<PensionadoOTDatos>(consulta, parametros.ToArray()).ToList();
        }
    }
}
