// Stand-in for GTA IV's .NET script hook and the game behind it, which no registry serves: only the
// members that the script calls, holding plain state (seats, positions, the task each ped was given).
// Every call by which the script tells the game something prints one line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace GTA
{
    public class Script
    {
        public event EventHandler<KeyEventArgs> KeyDown;

        public event EventHandler Tick;

        public int Interval { get; set; }

        internal void RaiseKeyDown(KeyEventArgs e)
        {
            if (KeyDown != null)
            {
                KeyDown(this, e);
            }
        }

        internal void RaiseTick()
        {
            if (Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }
    }

    public class KeyEventArgs : EventArgs
    {
        internal KeyEventArgs(Keys key, bool alt, bool control, bool shift)
        {
            Key = key;
            Alt = alt;
            Control = control;
            Shift = shift;
        }

        public bool Alt { get; private set; }

        public bool Control { get; private set; }

        public Keys Key { get; private set; }

        public bool Shift { get; private set; }

        /// <summary>
        /// Reads a press written as "J" or "Ctrl+Shift+J".
        /// </summary>
        internal static KeyEventArgs Parse(string text)
        {
            string[] parts = text.Split('+').Select(p => p.Trim()).ToArray();
            var key = (Keys) Enum.Parse(typeof(Keys), parts.Last(), true);
            Func<string, bool> has = m => parts.Any(p => string.Equals(p, m, StringComparison.OrdinalIgnoreCase));

            return new KeyEventArgs(key, has("Alt"), has("Ctrl"), has("Shift"));
        }
    }

    public struct Vector3
    {
        public Vector3(float x, float y, float z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }

        public float DistanceTo(Vector3 other)
        {
            return (float) Math.Sqrt(Math.Pow(X - other.X, 2) + Math.Pow(Y - other.Y, 2) + Math.Pow(Z - other.Z, 2));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", X, Y, Z);
        }
    }

    public class Model
    {
        private static readonly string[] Helicopters = { "ANNIHILATOR", "MAVERICK", "POLMAV", "TOURMAV" };

        public Model(string name)
        {
            Name = name;
        }

        public bool isHelicopter
        {
            // True only for the four names listed, in any letter case, in this stub; in the game
            // the hook asks about the model itself, so any helicopter model counts.
            get { return Helicopters.Contains(Name.ToUpperInvariant()); }
        }

        internal string Name { get; private set; }
    }

    public class NonExistingObjectException : Exception
    {
    }

    public enum VehicleSeat
    {
        Driver = -1,
        RightFront = 0
    }

    /// <summary>
    /// What peds and vehicles share: a place in the world until deleted.
    /// </summary>
    public abstract class WorldObject
    {
        private static int lastId;

        protected WorldObject(Model model, Vector3 position)
        {
            Id = ++lastId;
            Model = model;
            Position = position;
            Exists = true;
        }

        public Model Model { get; private set; }

        public virtual Vector3 Position { get; set; }

        internal bool Exists { get; private set; }

        internal int Id { get; private set; }

        public virtual void Delete()
        {
            Exists = false;
            World.Objects.Remove(this);
            Game.Log("{0} deleted", this);
        }

        public override string ToString()
        {
            return string.Format("{0} #{1} ({2})", GetType().Name, Id, Model.Name);
        }
    }

    public class Ped : WorldObject
    {
        internal Ped(Model model, Vector3 position) : base(model, position)
        {
            Task = new PedTasks(this);
        }

        public Vehicle CurrentVehicle { get; internal set; }

        public override Vector3 Position
        {
            get { return CurrentVehicle != null ? CurrentVehicle.Position : base.Position; }
            set { base.Position = value; }
        }

        public PedTasks Task { get; private set; }

        public override void Delete()
        {
            LeaveVehicle();
            base.Delete();
        }

        public bool isInVehicle()
        {
            return CurrentVehicle != null;
        }

        public void WarpIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            LeaveVehicle();
            vehicle.Seats[seat] = this;
            CurrentVehicle = vehicle;
            Game.Log("{0} warped into {1} on seat {2}", this, vehicle, seat);
        }

        private void LeaveVehicle()
        {
            if (CurrentVehicle == null)
            {
                return;
            }

            VehicleSeat seat = CurrentVehicle.Seats.First(s => s.Value == this).Key;
            CurrentVehicle.Seats.Remove(seat);
            CurrentVehicle = null;
        }
    }

    /// <summary>
    /// Keeps the last task given as the line that was printed for it; null when cleared.
    /// </summary>
    public class PedTasks
    {
        private readonly Ped _ped;

        internal PedTasks(Ped ped)
        {
            _ped = ped;
        }

        public bool AlwaysKeepTask { get; set; }

        internal string Current { get; private set; }

        public void ClearAll()
        {
            Give(null);
        }

        public void CruiseWithVehicle(Vehicle vehicle, float speed, bool obeyTrafficLaws)
        {
            Give(string.Format(CultureInfo.InvariantCulture, "cruise in {0} at {1}, obey traffic laws {2}", vehicle, speed, obeyTrafficLaws));
        }

        public void DriveTo(Vector3 target, float speed, bool obeyTrafficLaws, bool allowToDriveRoadsWrongWay)
        {
            GiveDriveTo(target, speed, obeyTrafficLaws, allowToDriveRoadsWrongWay);
        }

        public void DriveTo(Ped target, float speed, bool obeyTrafficLaws, bool allowToDriveRoadsWrongWay)
        {
            GiveDriveTo(target, speed, obeyTrafficLaws, allowToDriveRoadsWrongWay);
        }

        internal void Give(string task)
        {
            Current = task;
            Game.Log("{0} task: {1}", _ped, task ?? "none");
        }

        private void GiveDriveTo(object target, float speed, bool obeyTrafficLaws, bool allowToDriveRoadsWrongWay)
        {
            Give(string.Format(CultureInfo.InvariantCulture, "drive to {0} at {1}, obey traffic laws {2}, wrong way {3}",
                target, speed, obeyTrafficLaws, allowToDriveRoadsWrongWay));
        }
    }

    public class Vehicle : WorldObject
    {
        private static readonly string[] RandomPedModels = { "M_Y_BUSINESS_01", "F_Y_SHOPPER_05", "M_Y_STREET_01" };
        private static readonly Random Random = new Random();

        private bool _sirenActive;

        internal Vehicle(Model model, Vector3 position) : base(model, position)
        {
            Seats = new Dictionary<VehicleSeat, Ped>();
        }

        /// <summary>
        /// Stays false in this stub unless the runner or a test sets it, unlike the game, where it
        /// tells whether the vehicle is in view.
        /// </summary>
        public bool isOnScreen { get; internal set; }

        public bool isRequiredForMission { get; set; }

        public bool SirenActive
        {
            get { return _sirenActive; }
            set
            {
                _sirenActive = value;
                Game.Log("{0} siren {1}", this, value ? "on" : "off");
            }
        }

        internal int HornsSounded { get; private set; }

        internal Dictionary<VehicleSeat, Ped> Seats { get; private set; }

        public Ped CreatePedOnSeat(VehicleSeat seat)
        {
            return CreatePedOnSeat(seat, new Model(RandomPedModels[Random.Next(RandomPedModels.Length)]));
        }

        public Ped CreatePedOnSeat(VehicleSeat seat, Model model)
        {
            Ped ped = World.Add(new Ped(model, Position));
            ped.WarpIntoVehicle(this, seat);
            return ped;
        }

        public Ped GetPedOnSeat(VehicleSeat seat)
        {
            Ped ped;
            return Seats.TryGetValue(seat, out ped) ? ped : null;
        }

        /// <summary>
        /// Here the press is only counted and printed and the duration is not waited on, whereas in
        /// the game the horn sounds for that many milliseconds.
        /// </summary>
        public void SoundHorn(int duration)
        {
            HornsSounded++;
            Game.Log("{0} horn for {1} ms", this, duration);
        }
    }

    public class Player
    {
        internal Player(Ped character)
        {
            Character = character;
        }

        public Ped Character { get; private set; }
    }

    public class Blip
    {
        internal Blip(Vector3 position)
        {
            Position = position;
        }

        public Vector3 Position { get; private set; }
    }

    public static class World
    {
        internal static readonly List<WorldObject> Objects = new List<WorldObject>();

        public static Ped[] GetPeds(Vector3 position, float radius)
        {
            return Near<Ped>(position, radius).ToArray();
        }

        public static Vehicle[] GetVehicles(Vector3 position, float radius)
        {
            return Near<Vehicle>(position, radius).ToArray();
        }

        public static Vehicle[] GetVehicles(Vector3 position, float radius, Model model)
        {
            return Near<Vehicle>(position, radius).Where(v => v.Model.Name == model.Name).ToArray();
        }

        internal static T Add<T>(T worldObject) where T : WorldObject
        {
            Objects.Add(worldObject);
            Game.Log("{0} created at {1}", worldObject, worldObject.Position);
            return worldObject;
        }

        private static IEnumerable<T> Near<T>(Vector3 position, float radius) where T : WorldObject
        {
            return Objects.OfType<T>().Where(o => o.Position.DistanceTo(position) <= radius);
        }
    }

    public static class Game
    {
        internal static readonly List<string> Lines = new List<string>();

        public static Player LocalPlayer { get; internal set; }

        internal static Blip Waypoint { get; set; }

        public static bool Exists(WorldObject worldObject)
        {
            return worldObject != null && worldObject.Exists;
        }

        public static Blip GetWaypoint()
        {
            return Waypoint;
        }

        /// <summary>
        /// The stand-in draws no frames, so waiting for the next one returns at once.
        /// </summary>
        public static void WaitInCurrentScript(int milliseconds)
        {
        }

        internal static void Log(string format, params object[] args)
        {
            string line = string.Format(CultureInfo.InvariantCulture, format, args);
            Lines.Add(line);
            Console.WriteLine("game: " + line);
        }
    }
}

namespace GTA.Native
{
    public static class Function
    {
        /// <summary>
        /// Prints every native call; a helicopter mission also becomes the pilot's task.
        /// </summary>
        public static void Call(string name, params object[] args)
        {
            if (name == "TASK_HELI_MISSION")
            {
                ((Ped) args[0]).Task.Give(string.Format(CultureInfo.InvariantCulture, "fly {0} to {1} at {2}, floor {3}",
                    args[1], new Vector3((float) args[4], (float) args[5], (float) args[6]), args[8], args[12]));
                return;
            }

            Game.Log("{0}({1})", name, string.Join(", ", args));
        }
    }
}
