/*
 * Selection list of vinculación types, narrowed only when configuration 6424 reads exactly "S".
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase ListaSeleccionComun desde Interfaz hasta SP
    /// </summary>
    public class VinculacionTipoLsSel : LsSel
    {
        public VinculacionTipoLsSel(Motor MotorBD, Boolean AgregarItemTodo)
            : base(MotorBD, "VinculacionTipo_TPP", "CodVinculacionTipo", "VinculacionTipo", false)
        {
            if (Motor.LeerConfiguracion(6424, "N") == "S")
            {
                // Reads the CODSALIDA that alias VINCTIPOCONF gives for entrada S. If it is not
                // empty, it is placed inside IN (...) as written, so it must already be a
                // comma-separated code list. Unlike the 6226 checks, this comparison is
                // case-sensitive.
                var posiblesTipos = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("VINCTIPOCONF") + " AND CODENTRADA = " + Motor.Sql.Cadena("S"),
                    "").ToString();

                if (!string.IsNullOrEmpty(posiblesTipos))
                    Condicion = "CODVINCULACIONTIPO IN (" + posiblesTipos + ")";
            }
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
