/*
 * Data-access methods that change records in the Novedad_MFM set of _FMContexto. Two methods write
 * a reason code and a description onto an existing record. One builds and inserts a new record by
 * combining an affiliate found in the same context with an employee found in a separate PE
 * database, opened from a connection string the caller supplies. One appends a numbered
 * observation to a record. Lookups go by the record code or by document type and number, and
 * writes are saved through SaveChangesAsync or this.Insertar.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    public partial class NovedadBD : BaseBD
    {
        /// <summary>
        /// Both arguments are checked before the lookup, so a blank description or a null code
        /// throws without touching the database. On success it fills the MOTIVODEVOLUCION pair of
        /// fields and saves.
        /// </summary>
        public async Task CancelarNovedad(decimal codNovedad, decimal? codMotivo, string motivoDescripcion)
        {
            if (string.IsNullOrEmpty(motivoDescripcion) || codMotivo == null)
                throw new ApplicationException("Los campos Descripción Motivo y Motivo de rechazo no pueden ser vacios");
            var novedad = _FMContexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);
            novedad.MOTIVODEVOLUCIONDESCRIPCION = motivoDescripcion;
            novedad.CODMOTIVODEVOLUCION = codMotivo;
            await _FMContexto.SaveChangesAsync();
        }
        /// <summary>
        /// Same checks and lookup as CancelarNovedad, but it writes to the separate
        /// MOTIVODESCRIPCION and CODMOTIVO fields, so the two kinds of reason are kept apart on one
        /// record.
        /// </summary>
        public async Task RechazarNovedad(decimal codNovedad, decimal? codMotivo, string motivoDescripcion)
        {
            if (string.IsNullOrEmpty(motivoDescripcion) || codMotivo == null)
                throw new ApplicationException("Los campos Descripción Motivo y Motivo de rechazo no pueden ser vacios");
            var novedad = _FMContexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);
            novedad.MOTIVODESCRIPCION = motivoDescripcion;
            novedad.CODMOTIVO = codMotivo;
            await _FMContexto.SaveChangesAsync();
        }
        public async Task<Novedad_MFM> InsertarNovedadBeneficiario(NovedadBeneficiarioViewModel novedadBeneficiario, string cadenaConexion)
        {
            // The affiliate must match both the document type and the number, have an
            // ESPROTECCIONLABORAL value containing "S", and have CODTIPOAFILIADO equal to 1. Any
            // other affiliate counts as not found.
            var afiliado = await _FMContexto.Afiliado_MFM.FirstOrDefaultAsync(x => x.NUMERODOCUMENTO == novedadBeneficiario.NUMERODOCUMENTO &&
                                                                                x.CODTIPODOCUMENTO == novedadBeneficiario.TIPODOCUMENTO &&
                                                                                x.ESPROTECCIONLABORAL.Contains("S") &&
                                                                                x.CODTIPOAFILIADO == 1);
            // The employee comes from a second context built on the given connection string, not
            // from _FMContexto, so the two lookups may hit different databases.
            var contextoPE = new PEParticularContexto(cadenaConexion, Motor.Settings);
            var docEmpleado = await contextoPE.Empleado_MPE.FirstOrDefaultAsync(x => x.NUMDOCUMENTO == novedadBeneficiario.NUMERODOCUMENTO
                                                                     && x.CODTIPODOCUMENTO == novedadBeneficiario.TIPODOCUMENTO);
            // The method throws unless both lookups succeed, so every field copied below comes
            // from real rows.
            if (afiliado == null || docEmpleado == null)
                throw new ApplicationException("No existe el afiliado o el empleado, no será posible registrar la novedad");
            // Most personal data is copied from the affiliate, while CODEMPLEADO and
            // CODSOLICITANTE take the employee's code. The document fields and the REF document
            // fields hold the same values.
            var novedad = new Novedad_MFM()
            {
                CODTIPONOVEDAD = 24,
                CODENTIDAD = afiliado.CODENTIDAD,
                CODEMPLEADO = docEmpleado.CODEMPLEADO,
                FECHASOLICITUD = DateTime.Now,
                CODESTADONOVEDAD = 99,
                SOLICITANTE = ($"{afiliado.NOMBRE1.Trim()} {afiliado.NOMBRE2}".Trim() + " " + $"{afiliado.APELLIDO1.Trim()} {afiliado.APELLIDO2}".Trim()).Trim(),
                CODESTADOTRAMITE = 1,
                CODSOLICITANTE = docEmpleado.CODEMPLEADO,
                CODTIPOSOLICITANTE = 1,
                CODTIPODOCUMENTO = afiliado.CODTIPODOCUMENTO,
                NUMERODOCUMENTO = afiliado.NUMERODOCUMENTO,
                CODTIPODOCUMENTOREF = afiliado.CODTIPODOCUMENTO,
                NUMERODOCUMENTOREF = afiliado.NUMERODOCUMENTO,
                FECHANACIMIENTO = afiliado.FECHANACIMIENTO,
                CODPARENTESCO = null,
                TELEFONO = afiliado.TELEFONO,
                CELULAR = afiliado.CELULAR,
                DIRECCION = afiliado.DIRECCION,
                GRUPOSANGUINEO = afiliado.GRUPOSANGUINEO,
                EMAIL = afiliado.EMAIL,
                NOMBRE1 = afiliado.NOMBRE1,
                NOMBRE2 = afiliado.NOMBRE2,
                APELLIDO1 = afiliado.APELLIDO1,
                APELLIDO2 = afiliado.APELLIDO2,
                CODESTADOCIVIL = afiliado.CODESTADOCIVIL,
                CODSEXO = afiliado.CODSEXO,
                CODTIPODISCAPACIDAD = afiliado.CODTIPODISCAPACIDAD,
                CODGRADODISCAPACIDAD = null,
                FALLOJUDICIAL = "N",
                FECHAFALLO = null,
                CODCIUDADNACIMIENTO = afiliado.CODCIUDADNACIMIENTO,
                CODCIUDADRESIDENCIA = afiliado.CODCIUDADRESIDENCIA,
                CODTIPOAFILIADO = afiliado.CODTIPOAFILIADO
            };

            // The record is saved through this.Insertar, and the method returns the entity it
            // built, not the returned code.
            decimal CodNovedadInsertada = await this.Insertar(novedad);

            return novedad;
        }

        public async Task AgregarObservacion(decimal codNovedad, string observacion, string usuario)
        {
            var novedad = _FMContexto.Novedad_MFM.FirstOrDefault(x => x.CODNOVEDAD == codNovedad);

            if (novedad == null)
                throw new ApplicationException("No existe la novedad, no será posible  agregar la observación");

            // Per the message, state codes 104 and 102 mark a record as cancelled or rejected, and
            // such a record accepts no new observations.
            if (novedad.CODESTADONOVEDAD == 104 || novedad.CODESTADONOVEDAD == 102)
            {
                throw new ApplicationException("La novedad está cancelada o rechazada, no será posible agregar la observación");
            }

            // The cast to decimal? makes Max give null on an empty set, and ?? turns that into 0.
            // The first observation gets 1, and with existing codes 1, 2 and 5 the next is 6.
            // Numbering runs separately for each record.
            var consecutivoObservacion = _FMContexto.NovedadObservacion_MFM
                .Where(observacion => observacion.CODNOVEDAD == codNovedad)
                .Max(observacion => (decimal?)observacion.CODOBSERVACION) ?? 0;

            var addedEntity = await _FMContexto.NovedadObservacion_MFM.AddAsync(new NovedadObservacion_MFM
            {
                CODNOVEDAD = codNovedad,
                CODOBSERVACION = consecutivoObservacion + 1,
                OBSERVACION = observacion,
                USUARIO = usuario
            });

            // AddAsync only tracks the new row, and it is written to the database here.
            await _FMContexto.SaveChangesAsync();
        }
    }
}
