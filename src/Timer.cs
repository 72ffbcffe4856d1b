using System.Text;
using UnityEngine;
using StringLeakTest;

public struct Timer {

    private int _hours;
    private int _minutes;
    private int _seconds;
    private float _ticks;

    /// <summary>
    /// Initializes a new instance of the <see cref="Timer"/> struct.
    /// to initialize Timer from a total number of seconds
    /// </summary>
    /// <param name="seconds">Seconds.</param>
    public Timer(int seconds) {

        // Negative totals are clamped, so the fields are never negative here.
        if (seconds < 0)
            seconds = 0;

        // Splits a total into fields, e.g. 3725 gives 1 hour, 62 - 60 = 2 minutes and 3725 % 60 =
        // 5 seconds.
        this._hours = seconds / 3600;
        this._minutes = ((seconds / 60) - (this._hours * 60));
        this._seconds = seconds % 60;
        this._ticks = 0.0f;
    }

    /// <summary>
    /// Fields are stored as given and not normalised, so (0, 90, 0) stays apart from (1, 30, 0).
    /// </summary>
    public Timer(int hours, int minutes, int seconds) {

        this._hours = hours;
        this._minutes = minutes;
        this._seconds = seconds;
        this._ticks = 0.0f;
    }

    public static Timer Zero = new Timer(0, 0, 0);

    public int TotalSeconds {
        get {
            return ToSeconds();
        }
    }

    public int TotalMilliseconds {
        get {
            return ToSeconds() * 1000;
        }
    }
    /// <summary>
    /// Get the minutes property.
    /// </summary>
    /// <value>The minutes.</value>
    public int Minutes {
        get {
            return this._minutes;
        }
    }

    /// <summary>
    /// Get the seconds property.
    /// </summary>
    /// <value>The seconds.</value>
    public int Seconds {
        get {
            return this._seconds;
        }
    }

    /// <summary>
    /// Get the hours property.
    /// </summary>
    /// <value>The hours.</value>
    public int Hours {
        get {
            return this._hours;
        }
    }

    /// <summary>
    /// method to convert all timer values to seconds
    /// </summary>
    /// <returns>The seconds.</returns>
    public int ToSeconds() {

        return (this._hours * 3600) + (this._minutes * 60) + this._seconds;
    }

    /// <summary>
    /// method to convert from seconds to h:m:s
    /// </summary>
    /// <param name="seconds">Seconds.</param>
    public void FromSeconds(int seconds) {

        // Unlike the constructor, negative input is not clamped.
        this._hours = seconds / 3600;
        this._minutes = ((seconds / 60) - (this._hours * 60));
        this._seconds = seconds % 60;
    }

    /// <summary>
    /// Reset all timer parameters to default
    /// </summary>
    public void Reset() {

        this._hours = 0;
        this._minutes = 0;
        this._seconds = 0;
        this._ticks = 0;
    }

    /// <summary>
    /// Advance timer by the frame time, one second at a time
    /// </summary>
    public void Update() {
        
        // Each whole second of the frame time is added, and the part past it is carried over.
        this._ticks += Time.deltaTime; 

        while (_ticks >= 1.0f) {

            this._ticks -= 1.0f;
            this._seconds += 1;

            if (this._seconds > 59) {
                this._seconds = 0;
                this._minutes += 1;

                if (this._minutes > 59) {
                    this._minutes = 0;
                    this._hours += 1;
                }
            }
        }
    }

    public override bool Equals(object obj) {

        if (!(obj is Timer))
            return false;

        return this == (Timer)obj;
    }

    public override int GetHashCode() {
        
        // Built from the fields that == compares, so equal timers hash alike.
        return ToSeconds().GetHashCode();
    }

    public override string ToString() {

        var builder = new StringBuilder(10);
        // Hours are shown only when nonzero: 65 seconds gives "01:05" and 3725 gives "1:02:05".
        if (_hours > 0) {
            builder.ConcatFormat("{0}:{1:00}:{2:00}", _hours, _minutes, _seconds);
        } else {
            builder.ConcatFormat("{0:00}:{1:00}", _minutes, _seconds);
        }
        return builder.ToString();
    }

    /// <summary>
    /// overload of + operator to add two timer
    /// </summary>
    /// <returns>The addition.</returns>
    /// <param name="p1">P1.</param>
    /// <param name="p2">P2.</param>
    public static Timer operator +(Timer p1, Timer p2) {
        
        return new Timer(p1.ToSeconds() + p2.ToSeconds());
    }

    /// <summary>
    /// overload of - operetor to minus two timer
    /// </summary>
    /// <returns>The subtraction.</returns>
    /// <param name="p1">P1.</param>
    /// <param name="p2">P2.</param>
    public static Timer operator -(Timer p1, Timer p2) {
        
        int seconds = p1.ToSeconds() - p2.ToSeconds();

        // The difference is floored at zero rather than going negative.
        if (seconds < 0)
            seconds = 0;

        return new Timer(seconds);
    }

    /// <summary>
    /// overload of == operator to check equality
    /// </summary>
    /// <returns><c>true</c>, if equal, <c>false</c> otherwise.</returns>
    /// <param name="p1">P1.</param>
    /// <param name="p2">P2.</param>
    public static bool operator ==(Timer p1, Timer p2) {

        // Compares fields, not totals, so unnormalised timers with the same total can be unequal
        // while neither is greater than the other.
        return p1.Hours == p2.Hours && p1.Minutes == p2.Minutes && p1.Seconds == p2.Seconds;
    }

    /// <summary>
    /// overload of not equalto operator
    /// </summary>
    /// <returns><c>true</c>, if not equal, <c>false</c> otherwise.</returns>
    /// <param name="p1">P1.</param>
    /// <param name="p2">P2.</param>
    public static bool operator != (Timer p1, Timer p2) {

        return !(p1 == p2);
    }

    public static bool operator >(Timer t1, Timer t2) {

        return t1.ToSeconds() > t2.ToSeconds();
    }

    public static bool operator <(Timer t1, Timer t2) {

        return t2 > t1;
    }
}
