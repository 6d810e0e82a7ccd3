using System;
using System.Collections.Generic;
using Nokia.CareSuite.Connectivity;

namespace Nokia.CareSuite.MultiTools.ConnectionReservation
{
    /// <summary>
    /// Tells when a connection is reserved or released.
    /// </summary>
    public interface IReservationNotification
    {
        /// <summary>
        /// Occurs when a connection has been reserved or released.
        /// </summary>
        event EventHandler<ReservationStateChangedEventArgs> ReservationStateChanged;
    }

    /// <summary>
    /// Carries the connection whose reservation changed.
    /// </summary>
    public class ReservationStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReservationStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="isReserved">True when it is now reserved.</param>
        public ReservationStateChangedEventArgs(IConnection connection, bool isReserved)
        {
            this.Connection = connection;
            this.IsReserved = isReserved;
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        public IConnection Connection { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the connection is now reserved.
        /// </summary>
        public bool IsReserved { get; private set; }
    }

    /// <summary>
    /// Keeps the connections that work is running on, so that no second work starts on one.
    /// </summary>
    public class ConnectionReservationManager : IReservationNotification
    {
        private readonly HashSet<IConnection> reserved = new HashSet<IConnection>();

        /// <inheritdoc />
        public event EventHandler<ReservationStateChangedEventArgs> ReservationStateChanged;

        /// <summary>
        /// Reserves a connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>False when it is already reserved.</returns>
        public bool TryReserve(IConnection connection)
        {
            lock (this.reserved)
            {
                if (!this.reserved.Add(connection))
                {
                    return false;
                }
            }

            this.OnReservationStateChanged(connection, true);
            return true;
        }

        /// <summary>
        /// Releases a reserved connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public void Release(IConnection connection)
        {
            lock (this.reserved)
            {
                if (!this.reserved.Remove(connection))
                {
                    return;
                }
            }

            this.OnReservationStateChanged(connection, false);
        }

        /// <summary>
        /// Tells whether a connection is reserved.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>True when reserved.</returns>
        public bool IsReserved(IConnection connection)
        {
            lock (this.reserved)
            {
                return this.reserved.Contains(connection);
            }
        }

        private void OnReservationStateChanged(IConnection connection, bool isReserved)
        {
            EventHandler<ReservationStateChangedEventArgs> handler = this.ReservationStateChanged;
            if (handler != null)
            {
                handler(this, new ReservationStateChangedEventArgs(connection, isReserved));
            }
        }
    }
}
