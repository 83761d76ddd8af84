namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Plain holder with public fields, and a new instance starts with both set to zero.
    /// </summary>
    public class Reserva
    {
        public long Pos; // posición en la cadena donde comienza la reserva
        public long NumCaracteres; // Número de Caracteres de la cadena que se reservan
        public Reserva()
        {
        }
    }
}
