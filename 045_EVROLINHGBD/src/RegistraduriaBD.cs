/*
 * Stores civil-registry person records and per-employee registry documents through Entity
 * Framework contexts built from a Motor. The bulk load splits the incoming list into batches sized
 * by configuration, each in its own transaction. In each batch it inserts records whose
 * NUMDOCUMENTO is not yet stored and copies the fields onto rows that already exist. The
 * single-record insert, the lookups and the document upsert and delete all share the context
 * created in the constructor, while the bulk load opens and disposes its own.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Linq;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;

namespace EVROLIN.HG.BD
{
    public class RegistraduriaBD : BaseBD
    {
        /// <summary>
        /// Long-lived context shared by every method except the bulk load, so entities it loads
        /// stay tracked across calls on the same instance.
        /// </summary>
        private HGContexto _contexto;
        public RegistraduriaBD(Motor MotorBD)
           : base(MotorBD)
        {
            _contexto = new HGContexto(MotorBD);
        }

        public void InsertarRegistrosRegistraduria(List<Registraduria_MH> registros)
        {
            using (var contexto = new HGContexto(Motor))
            {


                try
                {
                    // Batch size comes from setting RNEC_CAPCM, defaulting to 10000; int.Parse
                    // throws FormatException on a non-numeric value. With 25,000 records and
                    // 10,000 per batch, the loop takes items 0–9,999, then 10,000–19,999, then
                    // 20,000–24,999.
                    int lote = int.Parse(Motor.LeerConfiguracion2("RNEC_CAPCM", "10000"));
                    // Procesar los registros en lotes
                    for (int i = 0; i < registros.Count; i += lote)
                    {
                        // Take on the final batch returns only what is left, and an empty input
                        // list skips the loop entirely.
                        var lote1 = registros.Skip(i).Take(lote).ToList();

                        // Iniciar una transacción
                        using (var transaction = contexto.Database.BeginTransaction())
                        {
                            try
                            {
                                // Seleccionar los registros que no existen y agregarlos al contexto
                                var registrosNuevos = lote1.Where(r => !contexto.Registraduria_MH.Any(x => x.NUMDOCUMENTO == r.NUMDOCUMENTO)).ToList();
                                // The existence check runs one database query per record, and that
                                // happens before AddRange. So records added here are not yet saved
                                // and are not seen by the existing-records query below.
                                if (registrosNuevos.Count > 0)
                                {
                                    contexto.Registraduria_MH.AddRange(registrosNuevos);
                                }

                                // Seleccionar los registros existentes para actualizarlos
                                var registrosExistentes = lote1.Where(r => contexto.Registraduria_MH.Any(x => x.NUMDOCUMENTO == r.NUMDOCUMENTO)).ToList();

                                foreach (var registro in registrosExistentes)
                                {
                                    // Passing the batch context makes each update share this
                                    // transaction; the helper saves after every record, so updates
                                    // are written before the inserts saved below.
                                    ActualizarRegistroExistente(registro, contexto);
                                }

                                // Writes the batch's new records; committing afterwards makes both
                                // inserts and updates of this batch permanent together.
                                contexto.SaveChanges();
                                transaction.Commit(); // Confirmar la transacción
                            }
                            catch (Exception ex)
                            {
                                // Only the current batch is undone; batches committed earlier stay
                                // in the database.
                                transaction.Rollback(); // Revertir la transacción si hay un error
                                // Rethrowing ends the loop, so later batches are never processed.
                                throw ex;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {

                    throw ex;
                }
            }
        }

        /// <summary>
        /// Finds the stored row with the same NUMDOCUMENTO and overwrites each listed field with
        /// the incoming value. Without a context argument it opens a new one, separate from
        /// _contexto.
        /// </summary>
        private void ActualizarRegistroExistente(Registraduria_MH registro, HGContexto contexto = null)
        {
            if (contexto == null) contexto = new HGContexto(Motor);

            var registroExistente = contexto.Registraduria_MH.FirstOrDefault(r => r.NUMDOCUMENTO == registro.NUMDOCUMENTO);
            if (registroExistente != null)
            {
                registroExistente.PRIMERNOMBRE = registro.PRIMERNOMBRE;
                registroExistente.SEGUNDONOMBRE = registro.SEGUNDONOMBRE;
                registroExistente.PRIMERAPELLIDO = registro.PRIMERAPELLIDO;
                registroExistente.SEGUNDOAPELLIDO = registro.SEGUNDOAPELLIDO;
                registroExistente.PARTICULA = registro.PARTICULA;
                registroExistente.FECHANACIMIENTO = registro.FECHANACIMIENTO;
                registroExistente.LUGARNACIMIENTO = registro.LUGARNACIMIENTO;
                registroExistente.GENERO = registro.GENERO;
                registroExistente.FECHADEFUNCION = registro.FECHADEFUNCION;
                registroExistente.SERIAL = registro.SERIAL;
                registroExistente.FECHAEXPEDICION = registro.FECHAEXPEDICION;
                registroExistente.ESTADOCEDULA = registro.ESTADOCEDULA;
                registroExistente.DEPARTAMENTO = registro.DEPARTAMENTO;
                registroExistente.MUNICIPIO = registro.MUNICIPIO;
                registroExistente.ANORESOLUCION = registro.ANORESOLUCION;
                registroExistente.INFORMANTE = registro.INFORMANTE;
                registroExistente.LUGARNOVEDAD = registro.LUGARNOVEDAD;
                registroExistente.LUGARPREPARACION = registro.LUGARPREPARACION;
                registroExistente.NUMERO = registro.NUMERO;
                registroExistente.ESTATURA = registro.ESTATURA;
                registroExistente.FECHAAFECTACION = registro.FECHAAFECTACION;
                registroExistente.FECHAREFERENCIA = registro.FECHAREFERENCIA;
                registroExistente.GRUPOSANGUINEO = registro.GRUPOSANGUINEO;
                registroExistente.FECHACONSULTA = registro.FECHACONSULTA;

            }
            // Runs even when no stored row matched, saving whatever else is pending in the given
            // context.
            contexto.SaveChanges();

        }

        /// <summary>
        /// Returns null when no record has that document number.
        /// </summary>
        public Registraduria_MH SeleccionarRegistro(string numDocumento)
        {
            return _contexto.Registraduria_MH.FirstOrDefault(x => x.NUMDOCUMENTO == numDocumento);
        }

        /// <summary>
        /// Keeps one document per employee code: creates it when absent, otherwise overwrites its
        /// file data, format, user and size. In both cases FECHA is set to the current local time.
        /// </summary>
        public DocumentoRegistraduria_MH InsertarYActualizarArchivoEmpleado(decimal codEmpleado, string nombreArchivo, byte[] archivoDato, string formato, string usuario, decimal kbytes)
        {
            DocumentoRegistraduria_MH documento = _contexto.DocumentoRegistraduria_MH.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);

            if (documento == null)
            {
                documento = new DocumentoRegistraduria_MH()
                {
                    CODEMPLEADO = codEmpleado,
                    ARCHIVONOMBRE = nombreArchivo,
                    ARCHIVODATO = archivoDato,
                    FORMATO = formato,
                    FECHA = DateTime.Now,
                    USUARIO = usuario,
                    KBYTES = kbytes
                };
                _contexto.DocumentoRegistraduria_MH.Add(documento);
            }
            else
            {
                documento.ARCHIVONOMBRE = nombreArchivo;
                documento.ARCHIVODATO = archivoDato;
                documento.FORMATO = formato;
                documento.FECHA = DateTime.Now;
                documento.USUARIO = usuario;
                documento.KBYTES = kbytes;
                // The entity is already tracked from the lookup above, and AddOrUpdate matches it
                // by CODEMPLEADO.
                _contexto.DocumentoRegistraduria_MH.AddOrUpdate(x => x.CODEMPLEADO, documento);
            }
            _contexto.SaveChanges();

            return documento;
        }

        public DocumentoRegistraduria_MH BuscarDocumentoRegistraduria(decimal codEmpleado)
        {
            return _contexto.DocumentoRegistraduria_MH.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// Does nothing when the employee has no stored document.
        /// </summary>
        public void EliminarDocuementoRegistraduria(decimal codEmpleado)
        {
            DocumentoRegistraduria_MH documento = _contexto.DocumentoRegistraduria_MH.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
            if (documento != null)
            {
                _contexto.DocumentoRegistraduria_MH.Remove(documento);
                _contexto.SaveChanges();
            }
        }


        /// <summary>
        /// Existence is checked through _contexto, but an update goes through a fresh context
        /// because no context is passed to the helper.
        /// </summary>
        public void InsertarRegistroRegistraduria(Registraduria_MH registro)
        {
            bool existe = _contexto.Registraduria_MH.Any(x => x.NUMDOCUMENTO == registro.NUMDOCUMENTO);

            if (existe)
            {
                ActualizarRegistroExistente(registro);
            }
            else
            {
                _contexto.Registraduria_MH.Add(registro);
                _contexto.SaveChanges();
            }

        }

        /// <summary>
        /// Looks in the Empleado_MPP set rather than the registry records.
        /// </summary>
        public bool ExisteEmpleadoDatosBasicos(string numeroDocumento)
        {
            return _contexto.Empleado_MPP.Any(x => x.NUMDOCUMENTO == numeroDocumento);
        }
    }
}
