/*
 * Holds one license record as a protobuf message with seven fields and converts it to and from the
 * protobuf binary wire format. Reading runs through the parser and InternalMergeFrom, and writing
 * runs through WriteTo and InternalWriteTo. CalculateSize has to agree byte for byte with what
 * InternalWriteTo emits. Tags that this type does not recognise are kept in _unknownFields and
 * written back out, so a parse and rewrite keeps them.
 */
using System;
using System.Diagnostics;
using Grpc.Core;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;

namespace SelvaLio;

[DebuggerDisplay("{ToString(),nq}")]
public sealed class LicenseInfo : IMessage<LicenseInfo>, IEquatable<LicenseInfo>, IDeepCloneable<LicenseInfo>, IBufferMessage
{
    /// <summary>
    /// Each parse made through Parser begins from a new instance built by this factory.
    /// </summary>
    private static readonly MessageParser<LicenseInfo> _parser = new MessageParser<LicenseInfo>(() => new LicenseInfo());

    /// <summary>
    /// Stays null until a parse or merge meets a field number the switch below does not handle.
    /// </summary>
    private UnknownFieldSet _unknownFields;

    public const int ResultFieldNumber = 1;
    public const int NumberFieldNumber = 2;
    public const int WorkDaysFieldNumber = 3;
    public const int IsTrialFieldNumber = 4;
    public const int SlotsCountFieldNumber = 5;
    public const int SlotsLeftFieldNumber = 6;
    public const int CreateDateFieldNumber = 7;

    public static MessageParser<LicenseInfo> Parser => _parser;

    /// <summary>
    /// The descriptor is looked up by position in the message list that DraroviaReflection holds.
    /// </summary>
    public static MessageDescriptor Descriptor => DraroviaReflection.Descriptor.MessageTypes[16];

    MessageDescriptor IMessage.Descriptor => Descriptor;

    public LicenseInfo()
    {
    }

    /// <summary>
    /// CreateDate and the unknown fields are cloned, so editing the copy's Timestamp leaves the
    /// source unchanged.
    /// </summary>
    public LicenseInfo(LicenseInfo other) : this()
    {
        Result = other.Result;
        Number = other.Number;
        WorkDays = other.WorkDays;
        IsTrial = other.IsTrial;
        SlotsCount = other.SlotsCount;
        SlotsLeft = other.SlotsLeft;
        CreateDate = other.CreateDate != null ? other.CreateDate.Clone() : null;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    public LicenseInfo Clone()
    {
        return new LicenseInfo(this);
    }

    public EnumExpirationDateResult Result { get; set; } = EnumExpirationDateResult.Done;

    public int Number { get; set; }

    public int WorkDays { get; set; }

    public bool IsTrial { get; set; }

    public int SlotsCount { get; set; }

    public int SlotsLeft { get; set; }

    public Timestamp CreateDate { get; set; }

    public override bool Equals(object other)
    {
        return Equals(other as LicenseInfo);
    }

    public bool Equals(LicenseInfo other)
    {
        if (other == null)
            return false;
        // A reference match returns early, before the field-by-field comparison.
        if (ReferenceEquals(other, this))
            return true;
        if (Result != other.Result) return false;
        if (Number != other.Number) return false;
        if (WorkDays != other.WorkDays) return false;
        if (IsTrial != other.IsTrial) return false;
        if (SlotsCount != other.SlotsCount) return false;
        if (SlotsLeft != other.SlotsLeft) return false;
        if (!object.Equals(CreateDate, other.CreateDate)) return false;
        return object.Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
        // Only fields with non-default values are XORed in, so two instances that Equals treats as
        // equal also produce equal hashes.
        int hash = 1;
        if (Result != default) hash ^= Result.GetHashCode();
        if (Number != 0) hash ^= Number.GetHashCode();
        if (WorkDays != 0) hash ^= WorkDays.GetHashCode();
        if (IsTrial) hash ^= IsTrial.GetHashCode();
        if (SlotsCount != 0) hash ^= SlotsCount.GetHashCode();
        if (SlotsLeft != 0) hash ^= SlotsLeft.GetHashCode();
        if (CreateDate != null) hash ^= CreateDate.GetHashCode();
        if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
        return hash;
    }

    public override string ToString()
    {
        return JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    /// <summary>
    /// A field is written only when it differs from its zero value (false, 0 or null), in ascending
    /// field order. Each tag is the field number times 8 plus the wire type. For example, 58 is
    /// 7*8+2, a length-delimited CreateDate.
    /// </summary>
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        if (Result != default)
        {
            output.WriteRawTag(8);
            output.WriteEnum((int)Result);
        }
        if (Number != 0)
        {
            output.WriteRawTag(16);
            output.WriteInt32(Number);
        }
        if (WorkDays != 0)
        {
            output.WriteRawTag(24);
            output.WriteInt32(WorkDays);
        }
        if (IsTrial)
        {
            output.WriteRawTag(32);
            output.WriteBool(IsTrial);
        }
        if (SlotsCount != 0)
        {
            output.WriteRawTag(40);
            output.WriteInt32(SlotsCount);
        }
        if (SlotsLeft != 0)
        {
            output.WriteRawTag(48);
            output.WriteInt32(SlotsLeft);
        }
        if (CreateDate != null)
        {
            output.WriteRawTag(58);
            output.WriteMessage(CreateDate);
        }
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    /// <summary>
    /// This must total exactly the bytes that InternalWriteTo writes. For example, Number = 300
    /// adds 1 tag byte and a 2-byte varint, which makes 3.
    /// </summary>
    public int CalculateSize()
    {
        int size = 0;
        if (Result != default)
            size += 1 + CodedOutputStream.ComputeEnumSize((int)Result);
        if (Number != 0)
            size += 1 + CodedOutputStream.ComputeInt32Size(Number);
        if (WorkDays != 0)
            size += 1 + CodedOutputStream.ComputeInt32Size(WorkDays);
        // A bool takes one tag byte and one value byte.
        if (IsTrial)
            size += 1 + 1;
        if (SlotsCount != 0)
            size += 1 + CodedOutputStream.ComputeInt32Size(SlotsCount);
        if (SlotsLeft != 0)
            size += 1 + CodedOutputStream.ComputeInt32Size(SlotsLeft);
        if (CreateDate != null)
            size += 1 + CodedOutputStream.ComputeMessageSize(CreateDate);
        if (_unknownFields != null)
            size += _unknownFields.CalculateSize();
        return size;
    }

    /// <summary>
    /// Scalars from other replace this message's values only when they are non-default. A zero or
    /// false in other therefore never clears a value that is already set here.
    /// </summary>
    public void MergeFrom(LicenseInfo other)
    {
        if (other == null)
            return;
        if (other.Result != default)
            Result = other.Result;
        if (other.Number != 0)
            Number = other.Number;
        if (other.WorkDays != 0)
            WorkDays = other.WorkDays;
        if (other.IsTrial)
            IsTrial = other.IsTrial;
        if (other.SlotsCount != 0)
            SlotsCount = other.SlotsCount;
        if (other.SlotsLeft != 0)
            SlotsLeft = other.SlotsLeft;
        // The Timestamp is merged field by field into this message's own instance rather than
        // shared with other.
        if (other.CreateDate != null)
        {
            if (CreateDate == null)
                CreateDate = new Timestamp();
            CreateDate.MergeFrom(other.CreateDate);
        }
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until the input ends (tag 0). A later occurrence of a scalar field overwrites an
    /// earlier one.
    /// </summary>
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            // Wire type 4 marks the end of a group, so parsing stops and control returns to the
            // enclosing reader.
            if ((tag & 7) == 4)
                return;

            switch (tag)
            {
                case 8:
                    // The number read is cast directly, so a value the enum does not define is
                    // stored without any check.
                    Result = (EnumExpirationDateResult)input.ReadEnum();
                    break;
                case 16:
                    Number = input.ReadInt32();
                    break;
                case 24:
                    WorkDays = input.ReadInt32();
                    break;
                case 32:
                    IsTrial = input.ReadBool();
                    break;
                case 40:
                    SlotsCount = input.ReadInt32();
                    break;
                case 48:
                    SlotsLeft = input.ReadInt32();
                    break;
                case 58:
                    // Reusing an existing Timestamp means repeated CreateDate entries merge into
                    // one value.
                    if (CreateDate == null)
                        CreateDate = new Timestamp();
                    input.ReadMessage(CreateDate);
                    break;
                default:
                    // Any other tag, including a known field number sent with a different wire
                    // type, is stored as an unknown field.
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
            }
        }
    }
}
