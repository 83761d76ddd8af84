/*
 * Hands activity operations from the process layer to ActividadBD: inserting, updating, deleting,
 * attaching and detaching files, running checks and building the filter command. One ActividadBD,
 * built in the constructor from the base class's Motor, serves most calls. Borrar instead opens
 * its own instance and disposes of it. Only Actualizar changes its input, turning four optional
 * object arguments into decimals before the update; every other method passes its arguments on as
 * received.
 */
using EvbeLio.BS.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.BS.Proceso
{
    public class ActividadPrc : BasePrc
    {
        /// <summary>
        /// Used by every method except Borrar; it is assigned only in the constructor.
        /// </summary>
        ActividadBD bdActividad;

        public ActividadPrc(Motor MotorBD):base(MotorBD)
        {
            bdActividad = new ActividadBD(Motor);
        }

        /// <summary>
        /// Unlike Actualizar, this passes the optional object arguments on untouched, so empty text
        /// or DBNull reaches ActividadBD as given.
        /// </summary>
        public void Insertar(decimal CodActividad, decimal CodActividadTipo, string Actividad, decimal CodCiudad, string CodEstado, DateTime FechaIni, DateTime FechaFin, string Modalidad, object CodResponsable, object ActividadLugar, object ActividadCupo, object ActividadCosto, object CostoProgramado, object Obs, string Publicar, object oCodInstiticion, object oIntensidadHoraria)
        {
            bdActividad.Insertar(CodActividad, CodActividadTipo, Actividad, CodCiudad, CodEstado, FechaIni, FechaFin, Modalidad, CodResponsable, ActividadLugar, ActividadCupo, ActividadCosto, CostoProgramado, Obs, Publicar, oCodInstiticion, oIntensidadHoraria);
        }
        public void Actualizar(decimal CodActividad, decimal CodActividadTipo, string Actividad, decimal CodCiudad, string CodEstado, DateTime FechaIni, DateTime FechaFin, string Modalidad, object CodResponsable, object ActividadLugar, object ActividadCupo, object ActividadCosto, object CostoProgramado, object Obs, string Publicar, object oCodInstiticion, object oIntensidadHoraria)
        {
            // An empty string or DBNull.Value, whose ToString is empty, becomes 0. Other text is
            // parsed with the current culture, so "1500" gives 1500, and non-numeric text throws
            // FormatException. A null argument throws NullReferenceException at ToString, before
            // anything reaches the database.
            decimal tActividadCosto = decimal.Parse(ActividadCosto.ToString() != "" ? ActividadCosto.ToString() : "0");
            decimal tCostoProgramado = decimal.Parse(CostoProgramado.ToString() != "" ? CostoProgramado.ToString() : "0");
            decimal tInstitucion = decimal.Parse(oCodInstiticion.ToString() != "" ? oCodInstiticion.ToString() : "0");
            decimal tIntensidadHoraria = decimal.Parse(oIntensidadHoraria.ToString() != "" ? oIntensidadHoraria.ToString() : "0");

            // The four converted decimals take the places of their object originals in the same
            // argument positions; ActividadLugar, ActividadCupo and Obs still go through as
            // objects.
            bdActividad.Actualizar(CodActividad, CodActividadTipo, Actividad, CodCiudad, CodEstado, FechaIni, FechaFin, Modalidad, CodResponsable, ActividadLugar, ActividadCupo, tActividadCosto, tCostoProgramado, Obs, Publicar, tInstitucion, tIntensidadHoraria);
        }

        /// <summary>
        /// ValidaCiudad, ValidaActividad, ValidaInstitucion and ValidaActividadTipo each return
        /// ActividadBD's string unchanged; what an empty or filled message means is decided there.
        /// </summary>
        public string ValidaCiudad(decimal CodCiudad)
        {
            string MensajeBorrar = bdActividad.ValidaCiudad(CodCiudad);
            return MensajeBorrar;
        }

        public string ValidaActividad(decimal CodActividad)
        {
            string MensajeBorrar = bdActividad.ValidaActividad(CodActividad);
            return MensajeBorrar;
        }

        /// <summary>
        /// Returns the integer ActividadBD gives for the state code, with no mapping done here.
        /// </summary>
        public int OpcionEstado(string CodEstado)
        {
            int Opcion = bdActividad.OpcionEstado(CodEstado);
            return Opcion;
        }

        public string ValidaInstitucion(decimal CodInstitucion)
        {
            string MensajeBorrar = bdActividad.ValidaInstitucion(CodInstitucion);
            return MensajeBorrar;
        }

        public string ValidaActividadTipo(decimal CodActividadTipo)
        {
            string MensajeBorrar = "";

            MensajeBorrar = bdActividad.ValidaActividadTipo(CodActividadTipo);
            return MensajeBorrar;
        }

        /// <summary>
        /// File links are keyed by the pair of activity code and file code, and both
        /// InsertarArchivo and BorrarArchivo forward the pair in that order.
        /// </summary>
        public void InsertarArchivo(decimal CodActividad, decimal CodArchivo)
        {
            bdActividad.InsertarArchivo(CodActividad, CodArchivo);
        }

        public void BorrarArchivo(decimal CodActividad, decimal CodArchivo)
        {
            bdActividad.BorrarArchivo(CodActividad, CodArchivo);
        }

        /// <summary>
        /// Calls the BD method named CargarGrid and returns its command without executing it.
        /// </summary>
        public IDbCommand CargarFiltro(decimal CodActividadTipo, decimal CodCiudad, string CodEstado, string Modalidad)
        {
            return bdActividad.CargarGrid(CodActividadTipo, CodCiudad, CodEstado, Modalidad);
        }

        /// <summary>
        /// Creates a fresh ActividadBD inside using, which hides the field. This instance is
        /// therefore disposed when the delete returns or throws. The parameter is passed on as the
        /// delete key.
        /// </summary>
        public void Borrar(decimal CodActividadTipo)
        {
           using(ActividadBD bdActividad = new ActividadBD(Motor))
            {
                bdActividad.Borrar(CodActividadTipo);
            }
        }
    }
}
