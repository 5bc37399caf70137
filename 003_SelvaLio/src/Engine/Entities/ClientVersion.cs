/*
 * Holds a client version as one non-negative int that is compared, hashed and ordered as a plain
 * number. Values up to 65535 are an old single-number format that can only be read through
 * RawValue. Larger values pack four bytes: Major, Minor, Revision and a low byte read back as
 * Build. On little-endian platforms Major sits in the high byte, so numeric order matches version
 * order. The string and byte constructors both send four-part input through CreateVersion, whose
 * limits keep packed values above 65535 and below the sign bit. ToString renders either form and
 * appends the containing assembly's revision when it is non-zero.
 */
using System;

namespace SelvaLio.Engine.Entities
{
    public struct ClientVersion : IEquatable<ClientVersion>, IComparable, IComparable<ClientVersion>
    {
        private const string OLD_VERSION_RESTRICTION = "Версии старого формата не имеют свойства Major. Доступно только свойство RawValue.";
        private const string WRONG_VERSION_STRING = "Версия указана неверно";

        /// <summary>
        /// The only state. Equality, hashing and ordering all use it directly, so two versions are
        /// equal exactly when their raw ints match.
        /// </summary>
        private int _value;
        /// <summary>
        /// Read from this type's own assembly version on every access. ToString appends it after
        /// the build label when it is non-zero.
        /// </summary>
        public static int RevisionAssembly
        {
            get { return typeof(ClientVersion).Assembly.GetName().Version.Revision; }
        }

        /// <summary>
        /// Takes byte 3 of BitConverter's layout, which is where CreateVersion wrote major, so the
        /// round trip holds on either endianness. Old-style values carry no parts and throw.
        /// </summary>
        public byte Major
        {
            get
            {
                if (!OldStyle)
                {
                    byte[] arr = BitConverter.GetBytes(_value);
                    return arr[3];
                }
                else
                {
                    throw new InvalidOperationException(OLD_VERSION_RESTRICTION);
                }
            }
        }
        /// <summary>
        /// Byte 2, where CreateVersion stores minor. It has the same old-style restriction as
        /// Major.
        /// </summary>
        public byte Minor
        {
            get
            {
                if (!OldStyle)
                {
                    byte[] arr = BitConverter.GetBytes(_value);
                    return arr[2];
                }
                else
                {
                    throw new InvalidOperationException(OLD_VERSION_RESTRICTION);
                }
            }
        }
        /// <summary>
        /// Byte 1, which holds the revision argument given to CreateVersion.
        /// </summary>
        public byte Revision
        {
            get
            {
                if (!OldStyle)
                {
                    byte[] arr = BitConverter.GetBytes(_value);
                    return arr[1];
                }
                else
                {
                    throw new InvalidOperationException(OLD_VERSION_RESTRICTION);
                }
            }
        }
        /// <summary>
        /// Byte 0, which holds the value passed as type to CreateVersion. ToString maps 0, 1 and 2
        /// to text labels.
        /// </summary>
        public byte Build
        {
            get
            {
                if (!OldStyle)
                {
                    byte[] arr = BitConverter.GetBytes(_value);
                    return arr[0];
                }
                else
                {
                    throw new InvalidOperationException(OLD_VERSION_RESTRICTION);
                }
            }
        }

        public bool OldStyle
        {
            get { return _value <= 65535; }
        }

        public int RawValue
        {
            get { return _value; }
        }

        /// <summary>
        /// Raw 0 is an old-style value, so Empty prints as "1.0".
        /// </summary>
        public static ClientVersion Empty = new ClientVersion(0);
        public static ClientVersion MaxVersion = new ClientVersion(0x7F, 0xFF, 0xFF, 0xFF);
        /// <summary>
        /// The largest old-style raw value; every packed version compares above it.
        /// </summary>
        public static ClientVersion MaxOldStyleVersion = new ClientVersion(65535);
        public static ClientVersion DisplayVersion = new ClientVersion(0x02, 0x00, 0x00, 0x00);

        /// <summary>
        /// Accepts "major.minor[.revision[.type]]", with each part a byte, or a bare decimal raw
        /// value. Example: "2.1" gives parts {"2","1"} with revision and type 0, so raw is
        /// 0x02010000; "1348" gives raw 1348, which is old style. Empty parts are dropped, so
        /// "2..1" parses like "2.1", while "4." leaves one part and throws. A null string throws
        /// NullReferenceException from Contains.
        /// </summary>
        public ClientVersion(string version)
        {
            // Проверяем установлен ли символ "точка" в строке:
            if (version.Contains("."))
            {
                // Если да - парсим версию в формате (1,2,3,4)
                string[] parts = version.Split(new []{'.'}, StringSplitOptions.RemoveEmptyEntries);

                // в строке указано неверное число - версия должна состоять минимум из двух (4.0) и максимум из 4 символов (4.0.0.0)
                if (parts.Length > 4 || parts.Length < 2)
                {
                    throw new ArgumentException(WRONG_VERSION_STRING, "version");
                }

                // компонента Major
                byte major;
                if (!byte.TryParse(parts[0], out major))
                {
                    throw new ArgumentException(WRONG_VERSION_STRING, "version");
                }

                // компонента Minor
                byte minor;
                if (!byte.TryParse(parts[1], out minor))
                {
                    throw new ArgumentException(WRONG_VERSION_STRING, "version");
                }

                // компонента Revision
                byte revision = 0;
                if (parts.Length > 2 && !byte.TryParse(parts[2], out revision))
                {
                    throw new ArgumentException(WRONG_VERSION_STRING, "version");
                }

                // свойство Type
                byte type = 0;
                if (parts.Length > 3 && !byte.TryParse(parts[3], out type))
                {
                    throw new ArgumentException(WRONG_VERSION_STRING, "version");
                }

                // A struct constructor must assign every field before it calls an instance method
                // such as CreateVersion; this assignment meets that rule.
                _value = 0;

                // создаем версию
                CreateVersion(major, minor, revision, type);
            }
            else
            {
                // Парсим версию в формате "1348"
                if (!Int32.TryParse(version, out _value))
                {
                    throw new ArgumentException(WRONG_VERSION_STRING, "version");
                }

                // TryParse accepts a leading minus sign, so negative raw values are caught here
                // rather than by TryParse.
                if (_value < 0)
                {
                    throw new ArgumentOutOfRangeException("version", "Значение не должно быть отрицательным.");
                }
            }
        }

        /// <summary>
        /// Has the same checks as the dotted string form: major above 127, or major and minor both
        /// zero, throws ArgumentException.
        /// </summary>
        public ClientVersion(byte major, byte minor, byte revision, byte type)
        {
            _value = 0;
            CreateVersion(major, minor, revision, type);
        }

        /// <summary>
        /// Stores any non-negative int as is. A value above 65535 reads back as packed parts, so
        /// raw 33554432 equals new ClientVersion(2, 0, 0, 0) on little-endian.
        /// </summary>
        public ClientVersion(int rawValue)
        {
            if (rawValue < 0)
            {
                throw new ArgumentOutOfRangeException("rawValue", "Значение не должно быть отрицательным.");
            }
            _value = rawValue;
        }

        /// <summary>
        /// Writes major into byte 3 and type into byte 0 of a BitConverter buffer, so on
        /// little-endian machines major lands in the int's high byte. Capping major at 127 keeps
        /// the sign bit clear. Rejecting major and minor both zero keeps the value above 65535, so
        /// OldStyle stays false. Example: (2, 1, 3, 1) gives 0x02010301.
        /// </summary>
        private void CreateVersion(byte major, byte minor, byte revision, byte type)
        {
            if (major > 127)
            {
                throw new ArgumentException(String.Format("Значение major не может быть выше {0}.", (sbyte)127), "major");
            }

            if (major == 0 && minor == 0)
            {
                throw new ArgumentException("major и minor не могут быть одновременно равны нулю.");
            }

            byte[] res = new byte[4];
            res[3] = major;
            res[2] = minor;
            res[1] = revision;
            res[0] = type;

            _value = BitConverter.ToInt32(res, 0);
        }

        public static bool operator ==(ClientVersion x, ClientVersion y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(ClientVersion x, ClientVersion y)
        {
            return !x.Equals(y);
        }

        /// <summary>
        /// These operators compare raw ints, so every old-style version is below every packed one.
        /// </summary>
        public static bool operator >(ClientVersion x, ClientVersion y)
        {
            return x.CompareTo(y) > 0;
        }

        public static bool operator >=(ClientVersion x, ClientVersion y)
        {
            return x.CompareTo(y) >= 0;
        }

        public static bool operator <(ClientVersion x, ClientVersion y)
        {
            return x.CompareTo(y) < 0;
        }

        public static bool operator <=(ClientVersion x, ClientVersion y)
        {
            return x.CompareTo(y) <= 0;
        }

        /// <summary>
        /// A negative input throws InvalidOperationException here, before the constructor's own
        /// ArgumentOutOfRangeException check is reached.
        /// </summary>
        public static explicit operator ClientVersion(int value)
        {
            if (value < 0)
            {
                throw new InvalidOperationException("Значение должно быть выше или равно нулю.");
            }
            return new ClientVersion(value);
        }

        public static explicit operator int(ClientVersion value)
        {
            return value.RawValue;
        }

        public override string ToString()
        {
            if (OldStyle)
            {
                return String.Format("1.{0}", _value);
            }
            else
            {
                string versionString = String.Empty;
                string buildString = String.Empty;
                // Build values 0, 1 and 2 get text labels; any other value prints as its number.
                if (Build == 0)
                {
                    buildString = "(64 bit)";
                }
                else if (Build == 1)
                {
                    buildString = "(32 bit)";
                }
                else if (Build == 2)
                {
                    buildString = "for Windows XP";
                }
                else
                {
                    buildString = Build.ToString();
                }

                if (Revision == 0)
                {
                    if (RevisionAssembly == 0)
                    {
                        versionString = string.Format("{0}.{1} build {2}", Major, Minor, buildString);
                    }
                    else
                    {
                        versionString = String.Format("{0}.{1} {2} build {3}", Major, Minor, buildString, RevisionAssembly);
                    }
                }
                else
                {
                    if (RevisionAssembly == 0)
                    {
                        versionString = String.Format("{0}.{1}.{2} build {3}", Major, Minor, Revision, buildString);
                    }
                    else
                    {
                        versionString = String.Format("{0}.{1}.{2} {3} build {4}", Major, Minor, Revision, buildString, RevisionAssembly);
                    }
                }

                if (String.IsNullOrEmpty(versionString))
                {
                    return String.Empty;
                }
                else
                {
                    return versionString;
                }
            }
        }

        /// <summary>
        /// A null argument or any other type throws ArgumentException rather than returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ClientVersion)
            {
                return Equals((ClientVersion)obj);
            }
            else
            {
                throw new ArgumentException("obj не является типом ClientVersion.", "obj");
            }
        }

        /// <summary>
        /// Matches Equals, since both use only the raw int.
        /// </summary>
        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        #region IEquatable<ClientVersion> Members

        public bool Equals(ClientVersion other)
        {
            return _value == other._value;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Like Equals(object), this throws ArgumentException for null or any other type.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ClientVersion)
            {
                return CompareTo((ClientVersion)obj);
            }
            else
            {
                throw new ArgumentException("obj не является типом ClientVersion.", "obj");
            }
        }

        #endregion

        #region IComparable<ClientVersion> Members

        /// <summary>
        /// Raw int order puts old style (up to 65535) below packed. On little-endian, packed
        /// versions order by major, then minor, revision and the build byte.
        /// </summary>
        public int CompareTo(ClientVersion other)
        {
            return _value.CompareTo(other._value);
        }

        #endregion
    }
}
