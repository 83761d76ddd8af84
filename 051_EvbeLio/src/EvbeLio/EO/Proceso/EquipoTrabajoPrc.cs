/*
 * Business rules for team assignments that link an employee (CODEMPLEADO) to a direct boss
 * (CODEMPLEADOPADRE), layered over the EquipoTrabajoBD data object. Most public methods open their
 * own EquipoTrabajoBD with the inherited Motor and the esHumanoEL flag inside a using block, make
 * one or a few data calls, and dispose it before returning, so no data object outlives a call.
 * Insertar runs ValidarInsertar, which calls Validar first, while Actualizar and
 * ActualizarReemplazante run their own update checks; Eliminar and EliminarReemplazo reuse the
 * update calls with no checks. The esHumanoEL flag, set at construction, switches several
 * validations and the result of SoyJefe between two rule sets. Checks record messages on the
 * inherited Validacion object and call Validacion.Validar right after each one or each small
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using MEO = EvbeLio.EO.Modelo;
using MPP = FendaNo.Modelo.Particular.FM;
using BD = EvbeLio.EO.BD;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.EO.Proceso
{
    /// <summary>
    /// Gets Motor and Validacion from BasePrc and declares only the esHumanoEL field itself, so one
    /// instance can serve several calls in a row.
    /// </summary>
    public class EquipoTrabajoPrc : BasePrc
    {
        /// <summary>
        /// Public and writable, so changing it after construction changes which rule set later
        /// calls follow and which flag each new EquipoTrabajoBD receives.
        /// </summary>
        public bool esHumanoEL = false;
        /// <summary>
        /// Motor goes to BasePrc; HumanoEL is stored and handed to every EquipoTrabajoBD created in
        /// this class.
        /// </summary>
        public EquipoTrabajoPrc(Motor MotorBD, bool HumanoEL) : base(MotorBD)
        {
            esHumanoEL = HumanoEL;
        }

        /// <summary>
        /// Seleccionar los registros de EquipoTrabajo, por medio del codigo de empleado.
        /// </summary>
        /// <param name="CodEmpleado">Codigo del Empleado.</param>
        /// <returns>Retorna el registro de EquipoTrabajo del Empleado.</returns>
        public MEO.EquipoTrabajo_MEO Seleccionar(decimal CodEmpleado)
        {

            MEO.EquipoTrabajo_MEO oEquipoTrabajo_MEO = null;
            // The data object lives only for this call; the result is held in a local before the
            // using block disposes the data object, then returned.
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                oEquipoTrabajo_MEO = DBEquipoTrabajo_MEO.Seleccionar(CodEmpleado);
            }
            return oEquipoTrabajo_MEO;
        }
        /// <summary>
        /// Same pattern as Seleccionar, but reads the employee's replacement record through
        /// SeleccionarEmpleadoReemplazo, the same lookup ValidarActualizarReemplazo uses.
        /// </summary>
        public MEO.EquipoTrabajo_MEO SeleccionarR(decimal CodEmpleado)
        {

            MEO.EquipoTrabajo_MEO oEquipoTrabajo_MEO = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                oEquipoTrabajo_MEO = DBEquipoTrabajo_MEO.SeleccionarEmpleadoReemplazo(CodEmpleado);
            }
            return oEquipoTrabajo_MEO;
        }


        /// <summary>
        /// Insertar un nuevo registro de EquipoTrabajo.
        /// </summary>
        /// <param name="Modelo">Modelo para ingresar un nuevo registro de EquipoTrabajo.</param>
        /// <returns>Modelado con los datos del registro ingresado.</returns>
        public MEO.EquipoTrabajo_MEO Insertar(MEO.EquipoTrabajo_MEO Modelo)
        {

            // Validation runs before any data object is opened here, so a model that fails a check
            // never reaches DBEquipoTrabajo.Insertar.
            ValidarInsertar(Modelo);
            using (BD.EquipoTrabajoBD DBEquipoTrabajo = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                DBEquipoTrabajo.Insertar(Modelo);
            }

            // Returns the caller's own instance, not a record reloaded from the data layer.
            return Modelo;
        }
        /// <summary>
        /// Runs the field checks in Validar, then four database checks in a fixed order: boss
        /// active, employee active, employee without related records, and no existing boss relation
        /// for the pair with Modelo.ESTADO. EmpleadoAcivo returns true when its lookup finds
        /// nothing, and here true leads to the "no esta activo" message. The humano branch differs
        /// in letting ESREEMPLAZANTE "S" skip the related-records check and in naming
        /// CODEMPLEADOPADRE in the relation message.
        /// </summary>
        public void ValidarInsertar(MEO.EquipoTrabajo_MEO Modelo)
        {
            Validar(Modelo);
            using (BD.EquipoTrabajoBD DBEquipoTrabajo = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                if (esHumanoEL)
                {
                    var EmpleadoJefe = DBEquipoTrabajo.ValidarIngresar(Modelo.CODEMPLEADO);
                    if (EmpleadoAcivo(Modelo.CODEMPLEADOPADRE))
                        Validacion.Agregar("El jefe directo " + Modelo.CODEMPLEADOPADRE + " no esta activo ", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();
                    if (EmpleadoAcivo(Modelo.CODEMPLEADO))
                        Validacion.Agregar("El empleado " + Modelo.CODEMPLEADO + " no esta activo ", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();
                    // Example: an employee whose ValidarIngresar lookup returns a record gets the
                    // message unless ESREEMPLAZANTE is exactly "S"; null or lowercase "s" still
                    // gets it.
                    if (EmpleadoTieneRegistros(Modelo.CODEMPLEADO) && Modelo.ESREEMPLAZANTE != "S")
                        Validacion.Agregar("El empleado " + Modelo.CODEMPLEADO + " tiene registros relacionados", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();
                    // With esHumanoEL set, SoyJefe returns true only when the found record has
                    // ESTADO "A", so a relation in another state does not add this message.
                    bool SoyJefe = this.SoyJefe(Modelo.CODEMPLEADO, Modelo.CODEMPLEADOPADRE, Modelo.ESTADO);
                    if (SoyJefe)
                        Validacion.Agregar("Existe una relación con este empleado " + Modelo.CODEMPLEADOPADRE, Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();
                }
                else
                {
                    var EmpleadoJefe = DBEquipoTrabajo.ValidarIngresar(Modelo.CODEMPLEADO);
                    if (EmpleadoAcivo(Modelo.CODEMPLEADOPADRE))
                        Validacion.Agregar("El jefe directo " + Modelo.CODEMPLEADOPADRE + " no esta activo ", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();
                    if (EmpleadoAcivo(Modelo.CODEMPLEADO))
                        Validacion.Agregar("El empleado " + Modelo.CODEMPLEADO + " no esta activo ", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();
                    if (EmpleadoTieneRegistros(Modelo.CODEMPLEADO))
                        Validacion.Agregar("El empleado " + Modelo.CODEMPLEADO + " tiene registros relacionados", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();
                    // With esHumanoEL off, SoyJefe returns true for any record the data layer
                    // finds for the pair and Modelo.ESTADO.
                    bool SoyJefe = this.SoyJefe(Modelo.CODEMPLEADO, Modelo.CODEMPLEADOPADRE, Modelo.ESTADO);
                    if (SoyJefe)
                        Validacion.Agregar("Existe una relación con este empleado " + Modelo.CODEMPLEADO, Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();
                }
            }
           
        }

        /// <summary>
        /// Validacion de cada campo de Equipo Trabajo.
        /// </summary>
        /// <param name="Modelo">Modelo de Equipo Trabajo, para validar.</param>
        public void Validar(MEO.EquipoTrabajo_MEO Modelo)
        {     
            // Humano branch order: model present, both codes above zero, employee differs from
            // boss, then each code that resolves to an employee must have ACTIVO "S". Example:
            // CODEMPLEADO 12 and CODEMPLEADOPADRE 12 pass both range checks but get the equality
            // message.
            if (esHumanoEL)
            {
                /*Valida campos requeridos*/
                if (Modelo == null)
                    Validacion.Agregar("No se ha recibido información", Tipo: ExcepcionTipo.Validacion);
                Validacion.Validar();

                /*Valida campos requeridos*/
                if (Modelo.CODEMPLEADO <= 0)
                    Validacion.AgregarRequerido("CODEMPLEADO", ExcepcionTipo.Validacion);
                Validacion.Validar();

                /*Valida campos requeridos*/
                if (Modelo.CODEMPLEADOPADRE <= 0)
                    Validacion.AgregarRequerido("CODEMPLEADOPADRE", ExcepcionTipo.Validacion);
                Validacion.Validar();

       
                if (Modelo.CODEMPLEADO == Modelo.CODEMPLEADOPADRE)
                {
                    Validacion.Agregar("El empleado no puede ser jefe ", Tipo: ExcepcionTipo.Validacion);
                }
                Validacion.Validar();

                // A null result skips the ACTIVO check, so a code that resolves to no employee
                // adds no message at this step; each SeleccionarEmpleado call opens its own data
                // object.
                var Empleado = SeleccionarEmpleado(Modelo.CODEMPLEADO);
                if (Empleado != null)
                {
                    if(Empleado.ACTIVO != "S")
                    Validacion.Agregar("El empleado " + Modelo.CODEMPLEADO + " no se encuentra activo.", Tipo: ExcepcionTipo.Validacion);
                }
                Validacion.Validar();
                var EmpleadoJefe = SeleccionarEmpleado(Modelo.CODEMPLEADOPADRE);
                if(EmpleadoJefe != null)
                {
                    if (EmpleadoJefe.ACTIVO != "S")
                        Validacion.Agregar("El empleado " + Modelo.CODEMPLEADOPADRE + " no se encuentra activo.", Tipo: ExcepcionTipo.Validacion);
                }
                Validacion.Validar();
            }
            else
            {
                /*Valida campos requeridos*/
                if (Modelo.CODEMPLEADO <= 0)
                    Validacion.AgregarRequerido("CODEMPLEADO", ExcepcionTipo.Validacion);
                Validacion.Validar();

                /*Valida campos requeridos*/
                if (Modelo.CODEMPLEADOPADRE <= 0)
                    Validacion.AgregarRequerido("CODEMPLEADOPADRE", ExcepcionTipo.Validacion);
                Validacion.Validar();

         
                // The non-humano branch checks only the two codes and their equality and reads
                // Modelo fields without a null check, so callers must pass a non-null model; the
                // equality message is tied to the CODEMPLEADOPADRE field.
                if (Modelo.CODEMPLEADO == Modelo.CODEMPLEADOPADRE)
                    Validacion.Agregar("Existe una relación con este empleado", "CODEMPLEADOPADRE", Tipo: ExcepcionTipo.Validacion);
                Validacion.Validar();
            }
           
        }

        /// <summary>
        /// ACTUALIZAR LOS DATOS DE EQUIPOTRABAJO
        /// </summary>
        /// <param name="Modelo">Modelo para actualizar un registro de EquipoTrabajo.</param>
        /// <returns>Modelado con los datos del registro Actualizado.</returns>
        public MEO.EquipoTrabajo_MEO Actualizar(MEO.EquipoTrabajo_MEO Modelo)
        {

            // ValidarActualizar picks its rules by esHumanoEL; in the humano case it adds a
            // message when the employee already has a record whose CONFIRMADO is not "I".
            ValidarActualizar(Modelo);
            using (BD.EquipoTrabajoBD DBEquipoTrabajo = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                DBEquipoTrabajo.Actualizar(Modelo);
            }

            return Modelo;
        }

        /// <summary>
        /// Replacement counterpart of Actualizar: checked by ValidarActualizarReemplazo and written
        /// by the data layer's ActualizarReemplazante.
        /// </summary>
        public MEO.EquipoTrabajo_MEO ActualizarReemplazante(MEO.EquipoTrabajo_MEO Modelo)
        {

            ValidarActualizarReemplazo(Modelo);
            using (BD.EquipoTrabajoBD DBEquipoTrabajo = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                DBEquipoTrabajo.ActualizarReemplazante(Modelo);
            }

            return Modelo;
        }


        /// <summary>
        /// Elimina de forma logica un registro de EquipoTrabajo.
        /// </summary>
        /// <param name="Modelo">Modelo que contiene el registro que sera eliminado.</param>
        /// <returns>Retorna los datos del registro eliminado.</returns>
        public MEO.EquipoTrabajo_MEO Eliminar(MEO.EquipoTrabajo_MEO Modelo)
        {
            // Logical delete: no validation runs and the model goes straight to the same update
            // Actualizar uses, so whatever state the model carries is what gets written.
            using (BD.EquipoTrabajoBD DBEquipoTrabajo = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                DBEquipoTrabajo.Actualizar(Modelo);
            }
            return Modelo;
        }

        /// <summary>
        /// Replacement counterpart of Eliminar, sent through ActualizarReemplazante with no checks.
        /// </summary>
        public MEO.EquipoTrabajo_MEO EliminarReemplazo(MEO.EquipoTrabajo_MEO Modelo)
        {
            using (BD.EquipoTrabajoBD DBEquipoTrabajo = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                DBEquipoTrabajo.ActualizarReemplazante(Modelo);
            }
            return Modelo;
        }

        /// <summary>
        /// The whole model is passed to the data layer as the filter; validarFiltro is not called
        /// here, so callers that want those checks run it first.
        /// </summary>
        public List<MEO.EquipoTrabajo_MEO> Filtrar(MEO.EquipoTrabajo_MEO Modelo)
        {
            List<MEO.EquipoTrabajo_MEO> listaCargo_MEO = null;

            using (BD.EquipoTrabajoBD DBEquipoTrabajo = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                listaCargo_MEO = DBEquipoTrabajo.Filtrar(Modelo);
            }
            return listaCargo_MEO;
        }

        /// <summary>
        /// Validacion de cada campo de Equipo Trabajo.
        /// </summary>
        /// <param name="Modelo">Modelo de Equipo Trabajo, para validar.</param>
        public void ValidarActualizar(MEO.EquipoTrabajo_MEO Modelo)
        {
            // Non-humano: model present and CODEMPLEADO above zero. Humano: Modelo is read without
            // a null check, so it must be non-null; an existing record blocks the update unless
            // its CONFIRMADO is "I", and ESTADO must be non-blank.
            using (BD.EquipoTrabajoBD DBEquipoTrabajo = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                if (!esHumanoEL)
                {
                    if (Modelo == null)
                        Validacion.Agregar("No se ha recibido información", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();

                    /*VALIDACION DE CAMPOS REQUERIDOS*/
                    if (Modelo.CODEMPLEADO <= 0)
                        Validacion.AgregarRequerido("CODEMPLEADO", ExcepcionTipo.Validacion);
                    Validacion.Validar();
                }
                else
                {
                    var EquipoTrabajo = DBEquipoTrabajo.Seleccionar(Modelo.CODEMPLEADO);
                    // Example: a found record with CONFIRMADO "N" adds the message, while a record
                    // with "I" or no record at all lets the checks continue.
                    if (EquipoTrabajo != null && EquipoTrabajo.CONFIRMADO != "I")
                        Validacion.Agregar("El empleado ya se encuentra asignado a un organigrama", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();

                    // A whitespace-only ESTADO such as " " counts as missing, like null or empty.
                    if (string.IsNullOrWhiteSpace(Modelo.ESTADO))
                        Validacion.AgregarRequerido("ESTADO", ExcepcionTipo.Validacion);
                    Validacion.Validar();
                }
            }
        }


        /// <summary>
        /// Same rules as ValidarActualizar, except that the humano existing-record check looks at
        /// the replacement record.
        /// </summary>
        public void ValidarActualizarReemplazo(MEO.EquipoTrabajo_MEO Modelo)
        {
            using (BD.EquipoTrabajoBD DBEquipoTrabajo = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                if (!esHumanoEL)
                {
                    if (Modelo == null)
                        Validacion.Agregar("No se ha recibido información", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();

                    /*VALIDACION DE CAMPOS REQUERIDOS*/
                    if (Modelo.CODEMPLEADO <= 0)
                        Validacion.AgregarRequerido("CODEMPLEADO", ExcepcionTipo.Validacion);
                    Validacion.Validar();
                }
                else
                {
                    // SeleccionarEmpleadoReemplazo is the same lookup SeleccionarR uses, so the
                    // CONFIRMADO test applies to the replacement record, not the main one.
                    var EquipoTrabajo = DBEquipoTrabajo.SeleccionarEmpleadoReemplazo(Modelo.CODEMPLEADO);
                    if (EquipoTrabajo != null && EquipoTrabajo.CONFIRMADO != "I")
                        Validacion.Agregar("El empleado ya se encuentra asignado a un organigrama", Tipo: ExcepcionTipo.Validacion);
                    Validacion.Validar();

                    if (string.IsNullOrWhiteSpace(Modelo.ESTADO))
                        Validacion.AgregarRequerido("ESTADO", ExcepcionTipo.Validacion);
                    Validacion.Validar();
                }
            }
          
           
        }

        /// <summary>
        /// Loads the extended (MEOE) view of the employee's own team entry; CargarEquipoReemplazo
        /// below does the same for the replacement entry.
        /// </summary>
        public MEO.EquipoTrabajo_MEOE CargarEquipoTrabajo(decimal CodEmpleado)
        {

            MEO.EquipoTrabajo_MEOE oEquipoTrabajo_MEO = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                oEquipoTrabajo_MEO = DBEquipoTrabajo_MEO.CargarEquipoTrabajoEmpleado(CodEmpleado);
            }
            return oEquipoTrabajo_MEO;
        }

        public MEO.EquipoTrabajo_MEOE CargarEquipoReemplazo(decimal CodEmpleado)
        {

            MEO.EquipoTrabajo_MEOE oEquipoTrabajo_MEO = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                oEquipoTrabajo_MEO = DBEquipoTrabajo_MEO.CargarEquipoReemplazoEmpleado(CodEmpleado);
            }
            return oEquipoTrabajo_MEO;
        }

        /// <summary>
        /// Returning inside the using block still disposes the data object before the caller gets
        /// the list. The list is loaded by CodEmpleadoJ through CargarEquipoTrabajoPadre, the same
        /// call CargarPersonasACargo makes with its argument.
        /// </summary>
        public List<MEO.EquipoTrabajo_MEOE> CargarGrupoTrabajo(decimal CodEmpleado, decimal CodEmpleadoJ)
        {  
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                return DBEquipoTrabajo_MEO.CargarEquipoTrabajoPadre(CodEmpleadoJ);
            }
        }

        public List<MEO.EquipoTrabajo_MEOE> CargarPersonasACargo(decimal CodEmpleado)
        {
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                return DBEquipoTrabajo_MEO.CargarEquipoTrabajoPadre(CodEmpleado);
            }
        }

        /// <summary>
        /// Supplies the employee record whose ACTIVO field Validar checks for both the employee and
        /// the boss.
        /// </summary>
        public MPP.Empleado_MPP SeleccionarEmpleado(decimal CodEmpleado)
        {

            MPP.Empleado_MPP Empleado_MPP = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                Empleado_MPP = DBEquipoTrabajo_MEO.SeleccionarEmpleado(CodEmpleado);
            }
            return Empleado_MPP;
        }

        /// <summary>
        /// Two-argument boss lookup for an employee and boss pair; Buscar, BuscarEditar and
        /// BuscarJefe call the data method directly instead of going through here.
        /// </summary>
        public MEO.EquipoTrabajo_MEOE Seleccionarjefe(decimal CodEmpleado, decimal CodEmpleadoJ)
        {

            MEO.EquipoTrabajo_MEOE oEquipoTrabajo_MEO = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                oEquipoTrabajo_MEO = DBEquipoTrabajo_MEO.SeleccionarJefe(CodEmpleado,CodEmpleadoJ);
            }
            return oEquipoTrabajo_MEO;
        }

        /// <summary>
        /// Boss lookup for the employee's replacement entry, keyed only by the employee code.
        /// </summary>
        public MEO.EquipoTrabajo_MEOE SeleccionarjefeReemplazo(decimal CodEmpleado)
        {

            MEO.EquipoTrabajo_MEOE oEquipoTrabajo_MEO = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                oEquipoTrabajo_MEO = DBEquipoTrabajo_MEO.SeleccionarjefeReemplazo(CodEmpleado);
            }
            return oEquipoTrabajo_MEO;
        }

        /// <summary>
        /// Extended view of the replacement entry, keyed by employee code.
        /// </summary>
        public MEO.EquipoTrabajo_MEOE SeleccionarReemplazo(decimal CodEmpleado)
        {

            MEO.EquipoTrabajo_MEOE oEquipoTrabajo_MEO = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                oEquipoTrabajo_MEO = DBEquipoTrabajo_MEO.SeleccionarReemplazo(CodEmpleado);
            }
            return oEquipoTrabajo_MEO;
        }


        /// <summary>
        /// Picks one of three searches by which codes are zero. decimal.ToString() never yields a
        /// null or blank string, so the IsNullOrWhiteSpace tests never decide a branch and only the
        /// zero tests matter. Examples: (5, 0) takes the first branch, (0, 7) the second, (5, 7)
        /// the third, and (0, 0) also the first, with employee code 0. Each branch fills different
        /// properties of the result; the rest keep the values a new EquipoTrabajoGeneral starts
        /// with.
        /// </summary>
        public MEO.EquipoTrabajoGeneral Buscar(decimal CodEmpleado, decimal CodEmpleadoJ, string Estado)
        {
            var EquipoTrabajo = new MEO.EquipoTrabajoGeneral();
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                if((string.IsNullOrWhiteSpace(CodEmpleadoJ.ToString()) || CodEmpleadoJ == 0)&& (!string.IsNullOrWhiteSpace(CodEmpleado.ToString())))
                {
                    EquipoTrabajo.ListaEquipoTrabajoEmpleado = DBEquipoTrabajo_MEO.BuscarLista(CodEmpleado, Estado);
                   // One boss lookup per employee entry, using that entry's CODEMPLEADOPADRE and
                   // CODEQUIPOTRABAJO, so when ListaJefe starts empty its items line up by index
                   // with ListaEquipoTrabajoEmpleado. ListaJefe must already exist on a new
                   // EquipoTrabajoGeneral, since nothing here creates it.
                   foreach (var ListaE in EquipoTrabajo.ListaEquipoTrabajoEmpleado)
                    {
                        EquipoTrabajo.ListaJefe.Add(DBEquipoTrabajo_MEO.SeleccionarJefe(CodEmpleado, ListaE.EquipoTrabajo.CODEMPLEADOPADRE, ListaE.EquipoTrabajo.CODEQUIPOTRABAJO));
                    }
                } 
                else if ((!string.IsNullOrWhiteSpace(CodEmpleadoJ.ToString()) && (string.IsNullOrWhiteSpace(CodEmpleado.ToString())|| CodEmpleado == 0)))
                {
                    // Loads the boss's subordinates for Estado, then uses only the first one's
                    // employee code to fetch the boss relation; with no subordinates
                    // EquipoTrabajoEmpleado keeps its initial value.
                    EquipoTrabajo.PersonasACargo = DBEquipoTrabajo_MEO.CargarEquipoTrabajoPadre(CodEmpleadoJ, Estado);
                    var EmpleadoVal = EquipoTrabajo.PersonasACargo.Select((item) => item).FirstOrDefault();
                    if(EmpleadoVal !=null)
                    EquipoTrabajo.EquipoTrabajoEmpleado = DBEquipoTrabajo_MEO.SeleccionarJefe(EmpleadoVal.Empleado.CODEMPLEADO,CodEmpleadoJ);
                }
                else if ((!string.IsNullOrWhiteSpace(CodEmpleadoJ.ToString()) && CodEmpleadoJ != 0) && (!string.IsNullOrWhiteSpace(CodEmpleado.ToString()) && CodEmpleado != 0))
                {
                    // Both codes set: Jefe gets the pair's boss relation, while
                    // EquipoTrabajoEmpleado is searched by employee and Estado only, not by the
                    // boss.
                    EquipoTrabajo.Jefe = DBEquipoTrabajo_MEO.SeleccionarJefe(CodEmpleado, CodEmpleadoJ);
                    EquipoTrabajo.EquipoTrabajoEmpleado = DBEquipoTrabajo_MEO.Buscar(CodEmpleado, Estado);
                }
            }
            return EquipoTrabajo;
        }

        /// <summary>
        /// VALIDA SI EL EMPLEADO ES JEFE CON ESE TIPO DE ESTADO
        /// </summary>
        public bool SoyJefe(decimal CodEmpleado,decimal CodEmpleadoJ, string Estado)
        {
            // Non-humano: true when the data layer returns any record for the pair and Estado.
            // Humano: true only when that record's ESTADO is "A", whatever Estado was passed; for
            // example, a found record with ESTADO "I" gives false.
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                if (!esHumanoEL)
                {
                    var EquipoTrabajo = DBEquipoTrabajo_MEO.SoyJefe(CodEmpleado, CodEmpleadoJ, Estado);
                    if (EquipoTrabajo != null)
                        return true;
                    return false;
                }
                else
                {
                    var EquipoTrabajo = DBEquipoTrabajo_MEO.SoyJefe(CodEmpleado, CodEmpleadoJ, Estado);
                    if(EquipoTrabajo != null)
                    {
                        if (EquipoTrabajo.ESTADO != "A")
                        {
                            return false;
                        }
                        else
                            return true;
                    }
                    return false;                  
                }
            }
        }

        /// <summary>
        /// Behaves like the non-humano path of the three-argument overload whatever esHumanoEL is:
        /// any found record gives true.
        /// </summary>
        public bool SoyJefe(decimal CodEmpleado, decimal CodEmpleadoJ, string Estado, string Confirmado)
        {
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                var EquipoTrabajo = DBEquipoTrabajo_MEO.SoyJefe(CodEmpleado, CodEmpleadoJ, Estado);
                if (EquipoTrabajo != null)
                    return true; ;
                return false;
            }
        }

        /// <summary>
        /// Asks by employee, state and confirmation flag with no boss code; true when any record
        /// comes back.
        /// </summary>
        public bool SoyJefe(decimal CodEmpleado, string Estado, string Confirmado)
        {
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                var EquipoTrabajo = DBEquipoTrabajo_MEO.SoyJefe(CodEmpleado, Estado, Confirmado);
                if (EquipoTrabajo != null)
                    return true; ;
                return false;
            }
        }

        /// <summary>
        /// Replacement counterpart of the employee, state and confirmation SoyJefe overload, using
        /// the data layer's SoyJefeReemplazo.
        /// </summary>
        public bool SoyJefeReemplazo(decimal CodEmpleado, string Estado, string Confirmado)
        {
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                var EquipoTrabajo = DBEquipoTrabajo_MEO.SoyJefeReemplazo(CodEmpleado, Estado, Confirmado);
                if (EquipoTrabajo != null)
                    return true; ;
                return false;
            }
        }

        /// <summary>
        /// The IsNullOrWhiteSpace checks on decimal strings always pass, so both lookups run for
        /// any input, including zero codes; unlike Buscar's third branch, the employee record is
        /// searched by boss as well as Estado.
        /// </summary>
        public MEO.EquipoTrabajoGeneral BuscarEditar(decimal CodEmpleado, decimal CodEmpleadoJ, string Estado)
        {
            var EquipoTrabajo = new MEO.EquipoTrabajoGeneral();
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor,esHumanoEL))
            {
                if (!string.IsNullOrWhiteSpace(CodEmpleadoJ.ToString()) && !string.IsNullOrWhiteSpace(CodEmpleado.ToString()))
                {
                    EquipoTrabajo.Jefe = DBEquipoTrabajo_MEO.SeleccionarJefe(CodEmpleado, CodEmpleadoJ);
                    EquipoTrabajo.EquipoTrabajoEmpleado = DBEquipoTrabajo_MEO.Buscar(CodEmpleado, CodEmpleadoJ, Estado);
                }
            }
            return EquipoTrabajo;
        }
        /// <summary>
        /// Inverted sense: false when a record with that state exists, true when none does;
        /// validarFiltro adds "no tiene registros con ese estado" when this returns true.
        /// </summary>
        public bool EstadoEmpleado(decimal CodEmpleado, string Estado)
        {
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                var EquipoTrabajo = DBEquipoTrabajo_MEO.EstadoEmpleado(CodEmpleado, Estado);
                if (EquipoTrabajo != null)
                    return false;
                      return true;
            }
        }

        /// <summary>
        /// Returns false only when a record comes back and its nested EquipoTrabajo.ESTADO equals
        /// Estado by ordinal, case-sensitive comparison; no record or another state gives true,
        /// which validarFiltro reports as the boss having no records in that state.
        /// </summary>
        public bool EstadoEmpleadoJefe(decimal CodEmpleadoJ, string Estado)
        {
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                var EquipoTrabajo = DBEquipoTrabajo_MEO.EstadoEmpleadoJefe(CodEmpleadoJ, Estado);
                if (EquipoTrabajo != null && Estado == EquipoTrabajo.EquipoTrabajo.ESTADO)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Opposite sense to EstadoEmpleado: true when a record is found for the employee, boss and
        /// Estado and its ESTADO is not "I"; no record gives false.
        /// </summary>
        public bool EstadoEmpleadoInactivo(decimal CodEmpleado, decimal CodEmpleadoJ,string Estado)
        {
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                var EquipoTrabajo = DBEquipoTrabajo_MEO.EstadoEmpleado(CodEmpleado, CodEmpleadoJ, Estado);
                if (EquipoTrabajo != null && EquipoTrabajo.ESTADO != "I")
                    return true;
                return false;
            }
        }

        /// <summary>
        /// VALIDA SI UN USUARIO ESTA ACTIVO O NO
        /// </summary>
        public bool EmpleadoAcivo(decimal CodEmpleado)
        {
            // Returns true when ValidarEmpleadoActivo finds nothing and false when it finds a
            // record; every caller in this class treats true as "not active" and adds a validation
            // message.
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                var EquipoTrabajoOrg = DBEquipoTrabajo_MEO.ValidarEmpleadoActivo(CodEmpleado);
                if (EquipoTrabajoOrg != null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// VALIDA SI EL EMPLEADO TIENE REGISTROS RELACIONADOS.
        /// </summary>
        public bool EmpleadoTieneRegistros(decimal CodEmpleado)
        {
            // True when ValidarIngresar returns a record; ValidarInsertar uses that to add the
            // related-records message, except for humano replacements.
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                var JefeEmpleado = DBEquipoTrabajo_MEO.ValidarIngresar(CodEmpleado);
                if (JefeEmpleado != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// VALIDA SI EL JEFE DIRECTO NO POSEE NINGUNA PERSONA A CARGO CON ESE ESTADO.
        /// </summary>
        public bool JefeTieneSubdAternos(decimal CodempleadoJ, string Estado)
        {
            // True when the list loaded for that boss and state is empty, which validarFiltro
            // treats as the error case "no tiene personal a cargo".
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                var JefeEmpleado = DBEquipoTrabajo_MEO.CargarEquipoTrabajoPadre(CodempleadoJ, Estado);
                if (JefeEmpleado.Count == 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same data call as Seleccionarjefe under another name.
        /// </summary>
        public MEO.EquipoTrabajo_MEOE BuscarJefe(decimal CodEmpleado, decimal CodEmpleadoJ)
        {
            MEO.EquipoTrabajo_MEOE BuscarJefe = null;
            using (BD.EquipoTrabajoBD oEquipoTrabajoBD = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                BuscarJefe = oEquipoTrabajoBD.SeleccionarJefe(CodEmpleado,CodEmpleadoJ);
            }
            return BuscarJefe;
        }

        /// <summary>
        /// Expects Modelo.EquipoTrabajoEmpleado.EquipoTrabajo and Modelo.Jefe.EquipoTrabajo to be
        /// non-null; the employee code comes from the first and the boss code from CODEMPLEADOPADRE
        /// of the second. General checks run first, then exactly one of three blocks runs, chosen
        /// by which codes are non-zero.
        /// </summary>
        public void validarFiltro(MEO.EquipoTrabajoGeneral Modelo)
        {
            if (Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO == 0 && Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE == 0)
                Validacion.Agregar("El campo de  jefe directo o empleado no puede estar vacio ", Tipo: ExcepcionTipo.Validacion);
            Validacion.Validar();
            // Since both codes zero already got a message above, this equality is meant for two
            // equal non-zero codes, e.g. 9 and 9.
            if(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO == Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE)
                Validacion.Agregar("El Empleado no puede ser su jefe ", Tipo: ExcepcionTipo.Validacion);
            Validacion.Validar();
            // Only null counts as missing here; an empty or blank ESTADO passes this check.
            if ((Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO == null))
                Validacion.Agregar("El Estado es Obligatorio", Tipo: ExcepcionTipo.Validacion);
            Validacion.Validar();
            if ((Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO == 0 || string.IsNullOrWhiteSpace((Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO).ToString())) && (Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE == 0 || string.IsNullOrWhiteSpace((Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE).ToString())))
                Validacion.Agregar("No se Puede Filtrar si el campo de Jefe Directo y Empleado estan vacio", Tipo: ExcepcionTipo.Validacion);
            Validacion.Validar();
            // Both codes set: both must be active and the employee must have records in ESTADO;
            // the boss-state check in the last block does not run for this case.
            if (Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO != 0 && Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE != 0)
            {
                if (EmpleadoAcivo(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO))
                    Validacion.Agregar("El Empleado no esta activo", Tipo: ExcepcionTipo.Validacion);
                Validacion.Validar();
                if (EmpleadoAcivo(Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE))
                    Validacion.Agregar("El jefe directo no esta activo", Tipo: ExcepcionTipo.Validacion);
                Validacion.Validar();
                // No Validar follows inside this block; the final Validacion.Validar handles this
                // message, because the next two blocks' conditions exclude this combination.
                if (EstadoEmpleado(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO, Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO))
                    Validacion.Agregar("El empleado no tiene registros con ese estado", Tipo: ExcepcionTipo.Validacion);
            }
            if (Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO != 0 && Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE == 0)
            {
                if (EmpleadoAcivo(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO))
                    Validacion.Agregar("El Empleado no esta activo", Tipo: ExcepcionTipo.Validacion);
                Validacion.Validar();
                if (EstadoEmpleado(Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO, Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO))
                    Validacion.Agregar("El Empleado no tiene registros con ese estado", Tipo: ExcepcionTipo.Validacion);
            }

            // Only the boss code set. Example: CODEMPLEADO 0, CODEMPLEADOPADRE 7, ESTADO "A"
            // checks that boss 7 is active, has subordinates in "A", and has a record whose ESTADO
            // is "A".
            if (Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.CODEMPLEADO == 0 && Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE != 0)
            {
                if (EmpleadoAcivo(Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE))
                    Validacion.Agregar("El Empleado no esta activo", Tipo: ExcepcionTipo.Validacion);
                Validacion.Validar();
                if (JefeTieneSubdAternos(Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE, Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO))
                    Validacion.Agregar("El Empleado no tiene personal a cargo", Tipo: ExcepcionTipo.Validacion);
                Validacion.Validar();
                if (EstadoEmpleadoJefe(Modelo.Jefe.EquipoTrabajo.CODEMPLEADOPADRE, Modelo.EquipoTrabajoEmpleado.EquipoTrabajo.ESTADO))
                    Validacion.Agregar("El Jefe Directo no tiene registros con ese estado", Tipo: ExcepcionTipo.Validacion);
            }
            Validacion.Validar();
        }

        /// <summary>
        /// INFORMACION BASICA DEL EMPLEADO
        /// </summary>
        public MEO.InformacionBasicaVM ObtenerInformacionBasica(decimal CodEmpleado)
        {
            // Each Obtener method opens its own data object and returns the data layer's result
            // unchanged, so loading all five sections means five separate data object lifetimes.
            MEO.InformacionBasicaVM ListaInformacionBasica = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                ListaInformacionBasica = DBEquipoTrabajo_MEO.ObtenerInformacionBasica(CodEmpleado);
            }
            return ListaInformacionBasica;
        }
        /// <summary>
        /// INFORMACION ACADEMICA DEL EMPLEADO
        /// </summary>
        public List<MEO.InformacionAcademicaVM> ObtenerInformacionAcademica(decimal CodEmpleado)
        {
            // Academic records come back as a list per employee, passed through without filtering
            // or sorting.
            List<MEO.InformacionAcademicaVM> ListaInformacionAcademica = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                ListaInformacionAcademica = DBEquipoTrabajo_MEO.ObtenerInformacionAcademica(CodEmpleado);
            }
            return ListaInformacionAcademica;
        }
        /// <summary>
        /// INFORMACION DE IDIOMAS DEL EMPLEADO
        /// </summary>
        public List<MEO.InformacionIdiomasVM> ObtenerInformacionIdiomas(decimal CodEmpleado)
        {
            // Language records follow the same pass-through pattern as the academic list.
            List<MEO.InformacionIdiomasVM> ListaInformacionIdiomas = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                ListaInformacionIdiomas = DBEquipoTrabajo_MEO.ObtenerInformacionIdiomas(CodEmpleado);
            }
            return ListaInformacionIdiomas;
        }
        /// <summary>
        /// INFORMACION FAMILIAR DEL EMPLEADO
        /// </summary>
        public List<MEO.InformacionFamiliarVM> ObtenerInformacionFamiliar(decimal CodEmpleado)
        {
            // Family records are returned exactly as the data layer builds them.
            List<MEO.InformacionFamiliarVM> ListaInformacionFamiliar = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                ListaInformacionFamiliar = DBEquipoTrabajo_MEO.ObtenerInformacionFamiliar(CodEmpleado);
            }
            return ListaInformacionFamiliar;
        }
        /// <summary>
        /// INFORMACION VACACIONES
        /// </summary>
        public List<MEO.InformacionVacacionesVM> ObtenerInformacionVacaciones(decimal CodEmpleado)
        {
            // Vacation records follow the same per-call pattern; no state from earlier Obtener
            // calls is reused.
            List<MEO.InformacionVacacionesVM> ListaInformacionVacaciones = null;
            using (BD.EquipoTrabajoBD DBEquipoTrabajo_MEO = new BD.EquipoTrabajoBD(this.Motor, esHumanoEL))
            {
                ListaInformacionVacaciones = DBEquipoTrabajo_MEO.ObtenerInformacionVacaciones(CodEmpleado);
            }
            return ListaInformacionVacaciones;
        }
    }
}
