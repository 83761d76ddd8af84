using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using System.Dynamic;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.BD.Contexto;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Data;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD : BaseBD
    {
        /// <summary>
        /// Returns one claim's allowance history for one concept in the consolidated format, or an
        /// empty list when nothing matches. Each record is given codEmpleado, NUMVINCULACION 0, and
        /// BASICO 0 when none is stored.
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarialAuxilio(decimal codPrestacion, decimal codEmpleado,
            string codConcepto, DateTime? fechaDesde = null, DateTime? fechaHasta = null)
        {
            // Both date bounds test FECHAFIN inclusively, and a null bound leaves that side open.
            // A record starting before fechaDesde still matches if it ends on or after it.
            return _PEPrestacionContexto.HistoriaSalarialAuxilio_MPE
                .Where(a => a.CODPRESTACION == codPrestacion &&
                    a.CODCONCEPTO == codConcepto &&
                    (!fechaDesde.HasValue || a.FECHAFIN >= fechaDesde) &&
                    (!fechaHasta.HasValue || a.FECHAFIN <= fechaHasta))
                .Select(a => new HistoriaSalConsolidada_MPP
                {
                    CODHISTORIASALCONSOLIDADA = a.CODHISTORIASALARIAL,
                    CODENTIDAD = a.CODENTIDAD,
                    CODEMPLEADO = codEmpleado,
                    FECHAINI = a.FECHAINI,
                    FECHAFIN = a.FECHAFIN,
                    NUMVINCULACION = 0,
                    GRADO = a.GRADO,
                    CODCONCEPTO = a.CODCONCEPTO,
                    CONCEPTO = a.CONCEPTO,
                    VALOR = a.VALOR,
                    BASICO = a.BASICO ?? 0,
                    TIPOCONCEPTO = a.TIPOCONCEPTO,
                    TIPO = a.TIPO
                }).ToList();
        }
    }
}
