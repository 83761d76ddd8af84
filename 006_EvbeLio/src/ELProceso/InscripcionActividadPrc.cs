/*
 * Handles an employee's activity enrollments on top of InscripcionActividadBD. It loads the
 * employee's enrollments into a DataView, lists the subprograms of a program, and inserts, checks
 * and removes enrollments. Each call opens and disposes its own InscripcionActividadBD on the
 * shared motor, so no database object stays open between calls. Only removal coordinates several
 * collaborators: it resolves a team code through InscripcionEquipoPrc, clears that team's digital
 * data through DatoDigitalXParticipantePrc when needed, deletes the enrollment and then the team.
 */
using System;
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data;

namespace ELProceso
{
    public class InscripcionActividadPrc
    {
        private Motor motor;
        private InscripcionEquipoPrc prcInscripcionEquipo;
        private EvbeLio.EL.Proceso.DatoDigitalXParticipantePrc prcDatoDigital;

        public System.Data.DataView Datos { get; set; }

        public InscripcionActividadPrc(Motor motor)
        {
            this.motor = motor;
            this.prcInscripcionEquipo = new InscripcionEquipoPrc(motor);
            // The second argument is true, so this helper always runs with its HumanoEL flag set.
            this.prcDatoDigital = new EvbeLio.EL.Proceso.DatoDigitalXParticipantePrc(motor, true);
        }

        public void CargarDatos(decimal codEmpleado)
        {
            using (InscripcionActividadBD bd = new InscripcionActividadBD(motor))
            {
                // Datos is replaced by the default view of the table loaded here, so callers
                // should read it only after this call; before the first load it is null.
                bd.CargarDatos(codEmpleado);
                
                //Conversión a DataView
                this.Datos = bd.DataSource.DefaultView;
            }
        }

        public DataTable CargarDatosSubPrograma(decimal codPrograma)
        {
            using (InscripcionActividadBD bd = new InscripcionActividadBD(motor))
            {
                bd.CargarDatosSubprogramas(codPrograma);
                return bd.DataSourceSubprograma;
            }
        }

        public void Insertar(decimal codActividad, decimal codEmpleado)
        {
            using (InscripcionActividadBD bd = new InscripcionActividadBD(motor))
                bd.Insertar(codActividad, codEmpleado);
        }

        public void Borrar(decimal codActividad, decimal codEmpleado, string origen, string modalidad)
        {
            using (InscripcionActividadBD bd = new InscripcionActividadBD(motor))
            {
                // Zero stands for no team: for any modality other than "Equipo" it is the value
                // passed both to the enrollment delete and to BorrarEquipo.
                decimal codEquipo = 0;
                if (modalidad.Equals("Equipo"))
                    codEquipo = prcInscripcionEquipo.ObtenerCodigoEquipo(codActividad, codEmpleado);
                
                // Digital team data is cleared only for "Plan de Bienestar" team enrollments,
                // through a CrearModelo placeholder with just CODEQUIPO filled in.
                if (origen.Equals("Plan de Bienestar") && modalidad.Equals("Equipo"))
                {
                    var modeloEquipo = prcDatoDigital.CrearModelo();
                    modeloEquipo.CODEQUIPO = codEquipo;
                    prcDatoDigital.EliminarEquipo(modeloEquipo);
                }

                // The enrollment rows go first and the team record afterwards, both using the team
                // code read before either delete.
                bd.Borrar(codActividad, codEmpleado, codEquipo, origen, modalidad);
                prcInscripcionEquipo.BorrarEquipo(codEquipo);
            }
        }

        /// <summary>
        /// Retorna si o no del El empleado está inscrito actualmente a una actividad.
        /// </summary>
        /// <param name="codActividad">Código de la actividad señalada.</param>
        /// <param name="codEmpleado">Código del empleado a evaluar.</param>
        /// <param name="origen">Gestor de origen</param>
        /// <returns></returns>
        public bool EstaInscrito(decimal codActividad, decimal codEmpleado, string origen)
        {
            using (InscripcionActividadBD bd = new InscripcionActividadBD(motor))
            {
                return bd.EstaInscrito(codActividad, codEmpleado, origen);
            }
        }
    }
}
