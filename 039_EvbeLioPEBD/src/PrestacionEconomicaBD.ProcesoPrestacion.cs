/*
 * Reads and updates the records of an economic benefit request: its end date, the users assigned
 * to it, its process history and the personal and employment details kept beside it. Most methods
 * take an optional context and fall back to the class's own _contexto, so a caller can pass one
 * shared context to run several of these steps on the same change tracker. Updates load the
 * tracked entity (often through Seleccionar), copy the wanted values onto it and call SaveChanges.
 * New process rows get their code from ObtenerConsecutivoProcesoPrestacion before being inserted.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.PE;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Sets FECHAFIN only for requests whose type code is not 5 or 7 and whose severance regime
        /// code is 2; for type 5 or 7 the call returns without reading the regime or saving
        /// anything.
        /// </summary>
        public void ActualizarFechaFinPrestacionRetroactiva(decimal codPrestacionEconomica, DateTime fechaFin, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            var q = contexto.PrestacionEconomica_MPE;
            var r = contexto.PrestacionInformacion_MPE;

            // An inner join is used, so a request with no matching information row is treated the
            // same as an unknown code and leads to the exception below.
            var join = q.Join(r,
                    pe => pe.CODPRESTACIONECONOMICA,
                    pi => pi.CODPRESTACIONECONOMICA,
                (pe, pi) => new
                {
                    PrestacionEconomica = pe,
                    PrestacionInformacion = pi
                });

            var where = join.Where(a => a.PrestacionEconomica.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            var objPrestacionEconomica = where.Select(a => new
            {
                PrestacionEconomica = a.PrestacionEconomica,
                PrestacionInformacion = a.PrestacionInformacion
            })
            .FirstOrDefault();

            if (objPrestacionEconomica == null)
                throw new ApplicationException(string.Format("No fue posible cargar la prestación con código {0}", codPrestacionEconomica));

            // For example, type 3 with regime 2 gets the new end date, and type 3 with regime 1 is
            // left unchanged. Type 3 with no regime throws.
            if(objPrestacionEconomica.PrestacionEconomica.CODTIPOPRESTACION != 5 &&
                objPrestacionEconomica.PrestacionEconomica.CODTIPOPRESTACION != 7)
            {
                if (!objPrestacionEconomica.PrestacionInformacion.CODREGIMENCESANTIASFG.HasValue)
                    throw new ApplicationException("No fue posible cargar el regimen de cesantías del docente");

                if (objPrestacionEconomica.PrestacionInformacion.CODREGIMENCESANTIASFG.Value == 2)
                {
                    // The entity is loaded again through Seleccionar on the same context so the
                    // change is made on a tracked instance and persisted by SaveChanges.
                    var objEditar = Seleccionar(codPrestacionEconomica, contexto);
                    objEditar.FECHAFIN = fechaFin;
                    contexto.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Saves the combined certificate users on the request, then splits them into the labour
        /// and salary certificate users of the assignment row and resets both approvals to "N".
        /// </summary>
        public void ActualizarUsuarioCertificado(PrestacionEconomica_MPE prestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null)
                contexto = this._contexto;

            PrestacionEconomica_MPE objPrestacionEconomica = this.Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA, contexto);
            objPrestacionEconomica.USUARIOCERTIFICADO = prestacionEconomica.USUARIOCERTIFICADO;
            contexto.SaveChanges();

            PrestacionAsignacion_MPE asignacion = new PrestacionAsignacion_MPE
            {
                CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA
            };
            // The value must hold at least one '|' or usuarios[1] throws. For example "ana|luis"
            // gives "ana" for the labour certificate and "luis" for the salary one, and any third
            // part is ignored.
            string[] usuarios = prestacionEconomica.USUARIOCERTIFICADO.Split('|');

            asignacion.USUARIOCERLABORAL = usuarios[0];
            asignacion.APROBADOCERLABORAL = "N";
            asignacion.USUARIOCERSALARIAL = usuarios[1];
            asignacion.APROBADOCERSALARIAL = "N";

            // This runs after the request has already been saved, so the assignment update is a
            // separate step on the same context.
            this.EditarPrestacionAsignacion(asignacion, contexto);
        }
        /// <summary>
        /// Overwrites USUARIODOCUMENTOS with no check, unlike the GALBEDEX user below, which is
        /// only set once.
        /// </summary>
        public void ActualizarUsuarioDocumentos(PrestacionEconomica_MPE prestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null)
                contexto = this._contexto;

            PrestacionEconomica_MPE objPrestacionEconomica = this.Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA, contexto);
            objPrestacionEconomica.USUARIODOCUMENTOS = prestacionEconomica.USUARIODOCUMENTOS;
            contexto.SaveChanges();
        }
        public void ActualizarUsuarioGalbedex(PrestacionEconomica_MPE prestacionEconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null)
                contexto = this._contexto;

            PrestacionEconomica_MPE objPrestacionEconomica = this.Seleccionar(prestacionEconomica.CODPRESTACIONECONOMICA, contexto);
            // The GALBEDEX user is written only while it is still empty, so the first assignment wins
            // and later calls are ignored. An unknown request code also does nothing.
            if (objPrestacionEconomica != null && string.IsNullOrWhiteSpace(objPrestacionEconomica.USUARIOFOMAG))
            {
                objPrestacionEconomica.USUARIOFOMAG = prestacionEconomica.USUARIOFOMAG;
                contexto.SaveChanges();
            }
        }
        /// <summary>
        /// Always reads from the class's own context; there is no context parameter here. Returns
        /// null when no row has that code.
        /// </summary>
        public Inconsistencia_MPE SeleccionarInconsistencia(decimal codInconsistencia)
        {
            return _contexto.Inconsistencia_MPE.FirstOrDefault(x => x.CODINCONSISTENCIA == codInconsistencia);
        }
        public ProcesoPrestacion_MPE SeleccionarProcesoPrestacion(decimal codProcesoPrestacion, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null)
                contexto = this._contexto;
            return contexto.ProcesoPrestacion_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
        }
        /// <summary>
        /// Returns one more than the highest existing process code, or 1 when the table is empty.
        /// For example, with codes 7, 12 and 41 stored it returns 42.
        /// </summary>
        public decimal ObtenerConsecutivoProcesoPrestacion(BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null)
                contexto = this._contexto;
            decimal consecutivo = 0;

            if (contexto.ProcesoPrestacion_MPE.Any())
                consecutivo = contexto.ProcesoPrestacion_MPE.Max(x => x.CODPROCESOPRESTACION);

            return ++consecutivo;
        }
        /// <summary>
        /// Like SeleccionarInconsistencia, this ignores any caller context and returns null when
        /// the request has no information row.
        /// </summary>
        public PrestacionInformacion_MPE ObtenerPrestacionInformacion(decimal codPrestacionEconomica)
        {
            return this._contexto.PrestacionInformacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }
        /// <summary>
        /// Any code, date or user set by the caller is replaced: the code comes from the
        /// consecutive above, the date from the local clock and the user from
        /// Motor.Certificado.Usuario.
        /// </summary>
        public void InsertarProcesoPrestacion(ProcesoPrestacion_MPE proceso, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null)
                contexto = this._contexto;

            // The consecutive is read on the same context that will save the row, before Add, so
            // the new row is not yet counted in the Max.
            proceso.CODPROCESOPRESTACION = this.ObtenerConsecutivoProcesoPrestacion(contexto);
            proceso.FECHA = DateTime.Now;
            proceso.USUARIO = Motor.Certificado.Usuario;
            contexto.ProcesoPrestacion_MPE.Add(proceso);
            contexto.SaveChanges();
        }
        public void InsertarPrestacionInformacion(PrestacionInformacion_MPE prestacionInformacion, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null)
                contexto = this._contexto;
            contexto.PrestacionInformacion_MPE.Add(prestacionInformacion);
            contexto.SaveChanges();
        }
        /// <summary>
        /// Looks up the stored row by the request code and copies the listed fields onto it. The
        /// request code itself is not changed, and a missing row is skipped without error or save.
        /// </summary>
        public void ActualizarPrestacionInformacion(PrestacionInformacion_MPE prestacionInformacion, BDContextoPrestacionesEconomicas contexto = null)
        {
            if (contexto == null)
                contexto = this._contexto;

            PrestacionInformacion_MPE objPrestacionInformacion = contexto.PrestacionInformacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == prestacionInformacion.CODPRESTACIONECONOMICA);
            if (objPrestacionInformacion != null)
            {
                objPrestacionInformacion.CODEMPLEADO = prestacionInformacion.CODEMPLEADO;
                objPrestacionInformacion.NOMBRES = prestacionInformacion.NOMBRES;
                objPrestacionInformacion.APELLIDOS = prestacionInformacion.APELLIDOS;
                objPrestacionInformacion.TIPODOCUMENTO = prestacionInformacion.TIPODOCUMENTO;
                objPrestacionInformacion.NUMDOCUMENTO = prestacionInformacion.NUMDOCUMENTO;
                objPrestacionInformacion.EMAIL = prestacionInformacion.EMAIL;
                objPrestacionInformacion.MOVIL = prestacionInformacion.MOVIL;
                objPrestacionInformacion.CODTIPODOCUMENTO = prestacionInformacion.CODTIPODOCUMENTO;
                objPrestacionInformacion.REGIMENCESANTIA = prestacionInformacion.REGIMENCESANTIA;
                objPrestacionInformacion.REGIMENPENSION = prestacionInformacion.REGIMENPENSION;
                objPrestacionInformacion.CARGOEMPRESA = prestacionInformacion.CARGOEMPRESA;
                objPrestacionInformacion.CARGONIVEL = prestacionInformacion.CARGONIVEL;
                objPrestacionInformacion.DEPENDENCIA = prestacionInformacion.DEPENDENCIA;
                objPrestacionInformacion.CIUDAD = prestacionInformacion.CIUDAD;
                objPrestacionInformacion.DEPARTAMENTO = prestacionInformacion.DEPARTAMENTO;
                objPrestacionInformacion.CODREGIMENCESANTIA = prestacionInformacion.CODREGIMENCESANTIA;
                objPrestacionInformacion.CODREGIMENPENSION = prestacionInformacion.CODREGIMENPENSION;
                objPrestacionInformacion.CODCARGOEMPRESA = prestacionInformacion.CODCARGOEMPRESA;
                objPrestacionInformacion.CODCARGONIVEL = prestacionInformacion.CODCARGONIVEL;
                objPrestacionInformacion.CODDEPENDENCIA = prestacionInformacion.CODDEPENDENCIA;
                objPrestacionInformacion.CODCIUDAD = prestacionInformacion.CODCIUDAD;
                // Both the severance regime code and its text are copied here, which is the value
                // ActualizarFechaFinPrestacionRetroactiva later checks for code 2.
                objPrestacionInformacion.CODREGIMENCESANTIASFG = prestacionInformacion.CODREGIMENCESANTIASFG;
                objPrestacionInformacion.REGIMENCESANTIASFG = prestacionInformacion.REGIMENCESANTIASFG;
                contexto.SaveChanges();
            }
        }
    }
}
