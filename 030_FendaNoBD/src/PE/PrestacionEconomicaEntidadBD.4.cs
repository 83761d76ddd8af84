/*
 * Reads and updates benefit data through the EF Core context, using settings read from Motor. The
 * update method stores a lookup result on one beneficiary and saves once. The two read methods
 * build a filtered query and run it asynchronously.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaEntidadBD : BaseBD
    {
        public async Task UpadateConsultaPrestacion(ActualizarConsultaPrestacion prestacion)
        {
            var codFallecido = MotorExtension.LeerConfiguracion2(Motor, "RNEC_COD_FALLECIDO", "21")
                .Split(",").Select(decimal.Parse).ToArray();
            var codCanceladoOSuspendido = MotorExtension.LeerConfiguracion2(Motor, "RNEC_COD_CANCELADO", "22")
                .Split(",").Select(decimal.Parse).ToArray();
            // If the setting is missing, the default "100" is used, and it must parse as a
            // decimal.
            var codNoVigente = decimal.Parse(MotorExtension.LeerConfiguracion2(Motor, "RNEC_COD_NOVIGENTE", "100"));

            // Only the first beneficiary matching both the benefit code and the document number is
            // updated. With no match, nothing is changed or saved.
            var beneficiario = _contexto.BeneficiarioSolicitud_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == prestacion.CodPrestacion
            && x.NUMDOCUMENTO == prestacion.NumeroDocumento);

            if (beneficiario != null)
            {
                beneficiario.CONSULTA_RNEC = "S";
                beneficiario.FECHA_RNEC = DateTime.Now;
                // The literal text "null" maps to the not-current code, and any other value must
                // be numeric or decimal.Parse throws before anything is saved.
                beneficiario.CODESTADODOC_RNEC = prestacion.CodEstadoDocumento == "null" ? codNoVigente : decimal.Parse(prestacion.CodEstadoDocumento);

                await _contexto.SaveChangesAsync();
            }
        }

        public async Task<IEnumerable<NovEmbargo_M>> TomarEmbarguosVigentesPorCodigoEmpleado(decimal codPrestacionEconomica)
        {
            // A seizure counts as current only with no end date, no release date and Estado
            // exactly "Activo".
            var novEmbargosActuales = _contexto.NovEmbargo_M
     .Where(m => (!m.Fecha_Fin_Aplica.HasValue)
                  && (!m.Fecha_Desembargado.HasValue)
                  && m.Estado == "Activo"
                  && m.CodPrestacionEconomica == codPrestacionEconomica
                  );

            var vigentes = await novEmbargosActuales.ToListAsync();

            return vigentes;
        }

        public async Task<List<VinculacionIntCesantias>> TomarEmpleadosVinculados(decimal codEmpleado, decimal codEntidad, string entidad)
        {
            var comSeparaPorLiquidacionCesantias = Motor.LeerConfiguracion("COM_SEPARA_X_LIQUIDACION_CES");

            var novEmbargosActuales = _contexto.VinculacionIntCesantias
                .Where(m => m.CodEntidad == codEntidad
                    && m.Entidad == entidad
                    && m.Estado == "ACTIVO");

            // The employee filter is added only when the setting is exactly "1". Otherwise every
            // active link for the entity is returned and codEmpleado is ignored.
            if (comSeparaPorLiquidacionCesantias == "1")
                novEmbargosActuales = novEmbargosActuales.Where(m => m.CodEmpleado == codEmpleado);

            var vigentes = await novEmbargosActuales.ToListAsync();

            return vigentes;
        }
    }
}
