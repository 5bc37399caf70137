/*
 * Defines two protocol buffer message types: ListProfiles, which carries a repeated list of
 * Profile messages, and ProfileData, a flat record holding an id, two strings, seven boolean flags
 * and four nested sub-messages. Both types implement IMessage and IBufferMessage, so the
 * Google.Protobuf runtime drives their I/O. WriteTo and MergeFrom(CodedInputStream) hand off to
 * the runtime, which calls back into InternalWriteTo and InternalMergeFrom. CalculateSize must
 * agree byte for byte with InternalWriteTo, because the runtime uses it for length prefixes.
 * Fields the types do not recognise survive a parse in _unknownFields and are written back out
 * after the known fields.
 */
#pragma warning disable 0618, 1591, 8981

using System;
using Grpc.Core;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace SelvaLio {
/// <summary>
/// A message whose only field is a repeated list of Profile messages at field number 1.
/// DebuggerDisplay shows the JSON diagnostic text that ToString returns.
/// </summary>
[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class ListProfiles : pb::IMessage<ListProfiles>
    , pb::IBufferMessage
{
  /// <summary>
  /// One parser is shared per type. Its factory builds an empty ListProfiles, which the runtime
  /// then fills through InternalMergeFrom.
  /// </summary>
  private static readonly pb::MessageParser<ListProfiles> _parser = new pb::MessageParser<ListProfiles>(() => new ListProfiles());
  /// <summary>
  /// Holds fields read from the wire that this type does not know. It stays null until one is seen,
  /// so the write, size and hash paths check for null before using it.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<ListProfiles> Parser { get { return _parser; } }

  /// <summary>
  /// Looks up this message's descriptor by position in the reflection file descriptor.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 4 has to match this message's position in the descriptor's message list, or reflection
    // and JSON formatting will describe the wrong type.
    get { return global::SelvaLio.DraroviaReflection.Descriptor.MessageTypes[4]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ListProfiles() {
  }

  /// <summary>
  /// Builds a deep copy. The repeated field is cloned and the unknown fields are cloned too, so
  /// edits to the copy's list do not reach the source's list.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ListProfiles(ListProfiles other) : this() {
    profiles_ = other.profiles_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ListProfiles Clone() {
    return new ListProfiles(this);
  }

  /// <summary>Field number for the "profiles" field.</summary>
  public const int ProfilesFieldNumber = 1;
  /// <summary>
  /// Tag 10 is field 1 with wire type 2 (1 &lt;&lt; 3 | 2), the length-delimited form each Profile
  /// is written in. The codec reads each element through Profile.Parser.
  /// </summary>
  private static readonly pb::FieldCodec<global::SelvaLio.Profile> _repeated_profiles_codec
      = pb::FieldCodec.ForMessage(10, global::SelvaLio.Profile.Parser);
  /// <summary>
  /// The list is readonly and has no setter, so callers change its contents through Profiles
  /// instead of assigning a new list.
  /// </summary>
  private readonly pbc::RepeatedField<global::SelvaLio.Profile> profiles_ = new pbc::RepeatedField<global::SelvaLio.Profile>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public pbc::RepeatedField<global::SelvaLio.Profile> Profiles {
    get { return profiles_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as ListProfiles);
  }

  /// <summary>
  /// Returns false for null, true for the same instance, and otherwise compares the list and then
  /// the unknown fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(ListProfiles other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // RepeatedField.Equals compares element by element in order, so the same profiles in a
    // different order are not equal.
    if(!profiles_.Equals(other.profiles_)) return false;
    // Unknown fields take part in equality, so two messages with the same profiles but different
    // unrecognised fields are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // The hash starts at 1 and XORs in the same parts that Equals compares, so equal messages
    // produce equal hashes.
    int hash = 1;
    hash ^= profiles_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Serialises through the runtime, which calls InternalWriteTo below.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Each Profile is written as tag 10, a varint length, then its bytes. An empty list writes
    // nothing.
    profiles_.WriteTo(ref output, _repeated_profiles_codec);
    // Unknown fields go out after the known ones, so the field order on output can differ from the
    // input.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  /// <summary>
  /// Each element costs one tag byte, a varint length and its body. For example, one Profile with a
  /// 5-byte body adds 1 + 1 + 5 = 7.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    size += profiles_.CalculateSize(_repeated_profiles_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Appends instead of replacing: merging a message with 2 profiles into one with 3 leaves 5. A
  /// null argument is ignored.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(ListProfiles other) {
    if (other == null) {
      return;
    }
    profiles_.Add(other.profiles_);
    // The result is assigned back because the merge may return a different set, for example when
    // this one was still null.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // Routes into InternalMergeFrom. Parsing into an existing message merges into it and does not
    // clear it first.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, or at the end of the current length-limited
    // sub-message, and that ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag are the wire type. Value 4 marks an end-group, so the method
      // returns to the caller that is reading the enclosing group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag other than 10 is kept as an unknown field instead of failing. This includes
            // field 1 arriving as a varint, which has tag 8.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each occurrence of tag 10 appends one Profile, so list entries may be spread across
            // the input.
            profiles_.AddEntriesFrom(ref input, _repeated_profiles_codec);
            break;
          }
        }
    }
  }

}

/// <summary>
/// A message with fourteen fields. Scalars treat the default as absent: 0, the empty string and
/// false are never written, are left out of the hash, and never override a value in MergeFrom.
/// Sub-messages are absent only when null.
/// </summary>
[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class ProfileData : pb::IMessage<ProfileData>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser. Its factory yields an empty ProfileData for the runtime to fill.
  /// </summary>
  private static readonly pb::MessageParser<ProfileData> _parser = new pb::MessageParser<ProfileData>(() => new ProfileData());
  /// <summary>
  /// Stays null until an unrecognised field is read or merged in.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pb::MessageParser<ProfileData> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 5 must match this message's position in the descriptor's message list.
    get { return global::SelvaLio.DraroviaReflection.Descriptor.MessageTypes[5]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ProfileData() {
  }

  /// <summary>
  /// Copies scalars directly. Strings are copied by reference, which is enough because strings are
  /// immutable. Each non-null sub-message is cloned so the copy owns its own nested objects, and a
  /// null one stays null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ProfileData(ProfileData other) : this() {
    idProfile_ = other.idProfile_;
    guidProfile_ = other.guidProfile_;
    name_ = other.name_;
    rosReestr_ = other.rosReestr_;
    federal_ = other.federal_;
    illegal_ = other.illegal_ != null ? other.illegal_.Clone() : null;
    social_ = other.social_ != null ? other.social_.Clone() : null;
    uncategory_ = other.uncategory_;
    dynamic_ = other.dynamic_;
    nonEducational_ = other.nonEducational_ != null ? other.nonEducational_.Clone() : null;
    other_ = other.other_ != null ? other.other_.Clone() : null;
    isStandart_ = other.isStandart_;
    safeSearch_ = other.safeSearch_;
    stealthMode_ = other.stealthMode_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public ProfileData Clone() {
    return new ProfileData(this);
  }

  /// <summary>Field number for the "id_profile" field.</summary>
  public const int IdProfileFieldNumber = 1;
  /// <summary>
  /// Zero means unset: it is skipped on write, in the hash and in MergeFrom, so an id of 0 cannot
  /// be told apart from no id.
  /// </summary>
  private int idProfile_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int IdProfile {
    get { return idProfile_; }
    set {
      idProfile_ = value;
    }
  }

  /// <summary>Field number for the "guid_profile" field.</summary>
  public const int GuidProfileFieldNumber = 2;
  /// <summary>
  /// Starts as the empty string, not null, and the setter rejects null. This keeps the Length
  /// checks in the write, size, hash and merge paths from ever meeting null.
  /// </summary>
  private string guidProfile_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string GuidProfile {
    get { return guidProfile_; }
    set {
      // CheckNotNull throws ArgumentNullException on null, which keeps the non-null rule described
      // above.
      guidProfile_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "name" field.</summary>
  public const int NameFieldNumber = 3;
  /// <summary>
  /// Same non-null rule as GuidProfile: it starts empty and rejects null.
  /// </summary>
  private string name_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public string Name {
    get { return name_; }
    set {
      name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "ros_reestr" field.</summary>
  public const int RosReestrFieldNumber = 4;
  /// <summary>
  /// False means absent, so a false value is never written to the wire.
  /// </summary>
  private bool rosReestr_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool RosReestr {
    get { return rosReestr_; }
    set {
      rosReestr_ = value;
    }
  }

  /// <summary>Field number for the "federal" field.</summary>
  public const int FederalFieldNumber = 5;
  private bool federal_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Federal {
    get { return federal_; }
    set {
      federal_ = value;
    }
  }

  /// <summary>Field number for the "illegal" field.</summary>
  public const int IllegalFieldNumber = 6;
  /// <summary>
  /// Presence is tracked by null, not by contents. An empty IllegalData that has been set is still
  /// written, as tag 50 with length 0, while null writes nothing.
  /// </summary>
  private global::SelvaLio.IllegalData illegal_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::SelvaLio.IllegalData Illegal {
    get { return illegal_; }
    set {
      // The setter has no null check, unlike the string setters, so assigning null clears the
      // field.
      illegal_ = value;
    }
  }

  /// <summary>Field number for the "social" field.</summary>
  public const int SocialFieldNumber = 7;
  /// <summary>
  /// Null means absent. Assigning null clears the field, the same way as Illegal.
  /// </summary>
  private global::SelvaLio.SocialData social_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::SelvaLio.SocialData Social {
    get { return social_; }
    set {
      social_ = value;
    }
  }

  /// <summary>Field number for the "uncategory" field.</summary>
  public const int UncategoryFieldNumber = 8;
  private bool uncategory_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Uncategory {
    get { return uncategory_; }
    set {
      uncategory_ = value;
    }
  }

  /// <summary>Field number for the "dynamic" field.</summary>
  public const int DynamicFieldNumber = 9;
  private bool dynamic_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Dynamic {
    get { return dynamic_; }
    set {
      dynamic_ = value;
    }
  }

  /// <summary>Field number for the "non_educational" field.</summary>
  public const int NonEducationalFieldNumber = 10;
  /// <summary>
  /// Null means absent. Presence follows the same null-based rule as Illegal.
  /// </summary>
  private global::SelvaLio.NonEducationalData nonEducational_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::SelvaLio.NonEducationalData NonEducational {
    get { return nonEducational_; }
    set {
      nonEducational_ = value;
    }
  }

  /// <summary>Field number for the "other" field.</summary>
  public const int OtherFieldNumber = 11;
  /// <summary>
  /// Null means absent. The backing field is named other_, which is why MergeFrom's parameter shows
  /// up as other.other_.
  /// </summary>
  private global::SelvaLio.OtherData other_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public global::SelvaLio.OtherData Other {
    get { return other_; }
    set {
      other_ = value;
    }
  }

  /// <summary>Field number for the "is_standart" field.</summary>
  public const int IsStandartFieldNumber = 12;
  /// <summary>
  /// False means absent, like the other boolean fields.
  /// </summary>
  private bool isStandart_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool IsStandart {
    get { return isStandart_; }
    set {
      isStandart_ = value;
    }
  }

  /// <summary>Field number for the "safe_search" field.</summary>
  public const int SafeSearchFieldNumber = 13;
  private bool safeSearch_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool SafeSearch {
    get { return safeSearch_; }
    set {
      safeSearch_ = value;
    }
  }

  /// <summary>Field number for the "stealth_mode" field.</summary>
  public const int StealthModeFieldNumber = 14;
  private bool stealthMode_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool StealthMode {
    get { return stealthMode_; }
    set {
      stealthMode_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as ProfileData);
  }

  /// <summary>
  /// Compares all fourteen fields in declaration order and returns at the first difference. Unknown
  /// fields are compared last.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public bool Equals(ProfileData other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (IdProfile != other.IdProfile) return false;
    if (GuidProfile != other.GuidProfile) return false;
    if (Name != other.Name) return false;
    if (RosReestr != other.RosReestr) return false;
    if (Federal != other.Federal) return false;
    // Sub-messages go through object.Equals, so two nulls count as equal, and null against a set
    // value counts as different.
    if (!object.Equals(Illegal, other.Illegal)) return false;
    if (!object.Equals(Social, other.Social)) return false;
    if (Uncategory != other.Uncategory) return false;
    if (Dynamic != other.Dynamic) return false;
    if (!object.Equals(NonEducational, other.NonEducational)) return false;
    if (!object.Equals(Other, other.Other)) return false;
    if (IsStandart != other.IsStandart) return false;
    if (SafeSearch != other.SafeSearch) return false;
    if (StealthMode != other.StealthMode) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override int GetHashCode() {
    // Default-valued fields are left out, mirroring what is written. Because a true bool hashes to
    // 1, each set flag XORs in 1. For example, RosReestr and Federal both true give 1 ^ 1 ^ 1 = 1,
    // the same hash as neither set.
    int hash = 1;
    if (IdProfile != 0) hash ^= IdProfile.GetHashCode();
    if (GuidProfile.Length != 0) hash ^= GuidProfile.GetHashCode();
    if (Name.Length != 0) hash ^= Name.GetHashCode();
    if (RosReestr != false) hash ^= RosReestr.GetHashCode();
    if (Federal != false) hash ^= Federal.GetHashCode();
    if (illegal_ != null) hash ^= Illegal.GetHashCode();
    if (social_ != null) hash ^= Social.GetHashCode();
    if (Uncategory != false) hash ^= Uncategory.GetHashCode();
    if (Dynamic != false) hash ^= Dynamic.GetHashCode();
    if (nonEducational_ != null) hash ^= NonEducational.GetHashCode();
    if (other_ != null) hash ^= Other.GetHashCode();
    if (IsStandart != false) hash ^= IsStandart.GetHashCode();
    if (SafeSearch != false) hash ^= SafeSearch.GetHashCode();
    if (StealthMode != false) hash ^= StealthMode.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  /// <summary>
  /// Writes fields in field-number order. Each field is a one-byte tag (field &lt;&lt; 3 | wire
  /// type) followed by its value: 8 is field 1 as a varint, 18 is field 2 length-delimited, and 112
  /// is field 14 as a varint.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (IdProfile != 0) {
      output.WriteRawTag(8);
      output.WriteInt32(IdProfile);
    }
    if (GuidProfile.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(GuidProfile);
    }
    if (Name.Length != 0) {
      output.WriteRawTag(26);
      output.WriteString(Name);
    }
    if (RosReestr != false) {
      output.WriteRawTag(32);
      output.WriteBool(RosReestr);
    }
    if (Federal != false) {
      output.WriteRawTag(40);
      output.WriteBool(Federal);
    }
    // Sub-messages use wire type 2. Tag 50 is 6 << 3 | 2, followed by a varint length and the
    // nested bytes.
    if (illegal_ != null) {
      output.WriteRawTag(50);
      output.WriteMessage(Illegal);
    }
    if (social_ != null) {
      output.WriteRawTag(58);
      output.WriteMessage(Social);
    }
    if (Uncategory != false) {
      output.WriteRawTag(64);
      output.WriteBool(Uncategory);
    }
    if (Dynamic != false) {
      output.WriteRawTag(72);
      output.WriteBool(Dynamic);
    }
    if (nonEducational_ != null) {
      output.WriteRawTag(82);
      output.WriteMessage(NonEducational);
    }
    if (other_ != null) {
      output.WriteRawTag(90);
      output.WriteMessage(Other);
    }
    if (IsStandart != false) {
      output.WriteRawTag(96);
      output.WriteBool(IsStandart);
    }
    if (SafeSearch != false) {
      output.WriteRawTag(104);
      output.WriteBool(SafeSearch);
    }
    if (StealthMode != false) {
      output.WriteRawTag(112);
      output.WriteBool(StealthMode);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  /// <summary>
  /// Mirrors InternalWriteTo field by field. A change to one must be made to the other, or the
  /// lengths the runtime writes will not match the bytes. Every tag costs one byte here because
  /// field numbers up to 15 give tags below 128.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (IdProfile != 0) {
      // For example, IdProfile = 300 needs a 2-byte varint, so this adds 1 + 2 = 3. A negative id
      // is sign-extended to 10 bytes, giving 11.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(IdProfile);
    }
    if (GuidProfile.Length != 0) {
      // The string size includes the varint length prefix and the UTF-8 bytes. For example, "abc"
      // adds 1 + 1 + 3 = 5.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(GuidProfile);
    }
    if (Name.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
    }
    if (RosReestr != false) {
      // A true bool is the one-byte varint 1, so tag plus value is always 2 bytes.
      size += 1 + 1;
    }
    if (Federal != false) {
      size += 1 + 1;
    }
    if (illegal_ != null) {
      // The message size includes its length prefix. An empty sub-message therefore adds 1 + 1 =
      // 2.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Illegal);
    }
    if (social_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Social);
    }
    if (Uncategory != false) {
      size += 1 + 1;
    }
    if (Dynamic != false) {
      size += 1 + 1;
    }
    if (nonEducational_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(NonEducational);
    }
    if (other_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Other);
    }
    if (IsStandart != false) {
      size += 1 + 1;
    }
    if (SafeSearch != false) {
      size += 1 + 1;
    }
    if (StealthMode != false) {
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Non-default scalars in other overwrite this message's values, and default ones leave them
  /// alone. A merge can therefore set a flag to true but never back to false, and it can never
  /// clear a string.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(ProfileData other) {
    if (other == null) {
      return;
    }
    if (other.IdProfile != 0) {
      IdProfile = other.IdProfile;
    }
    if (other.GuidProfile.Length != 0) {
      GuidProfile = other.GuidProfile;
    }
    if (other.Name.Length != 0) {
      Name = other.Name;
    }
    if (other.RosReestr != false) {
      RosReestr = other.RosReestr;
    }
    if (other.Federal != false) {
      Federal = other.Federal;
    }
    if (other.illegal_ != null) {
      // A missing sub-message is first created empty and then merged into. Nested fields combine
      // instead of being replaced, and the source's instance is not stored here.
      if (illegal_ == null) {
        Illegal = new global::SelvaLio.IllegalData();
      }
      Illegal.MergeFrom(other.Illegal);
    }
    if (other.social_ != null) {
      if (social_ == null) {
        Social = new global::SelvaLio.SocialData();
      }
      Social.MergeFrom(other.Social);
    }
    if (other.Uncategory != false) {
      Uncategory = other.Uncategory;
    }
    if (other.Dynamic != false) {
      Dynamic = other.Dynamic;
    }
    if (other.nonEducational_ != null) {
      if (nonEducational_ == null) {
        NonEducational = new global::SelvaLio.NonEducationalData();
      }
      NonEducational.MergeFrom(other.NonEducational);
    }
    if (other.other_ != null) {
      if (other_ == null) {
        Other = new global::SelvaLio.OtherData();
      }
      Other.MergeFrom(other.Other);
    }
    if (other.IsStandart != false) {
      IsStandart = other.IsStandart;
    }
    if (other.SafeSearch != false) {
      SafeSearch = other.SafeSearch;
    }
    if (other.StealthMode != false) {
      StealthMode = other.StealthMode;
    }
    // Unknown fields from both messages are combined, and the result is assigned back.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  /// <summary>
  /// Reads tags until the end of input and dispatches each one by its full tag value, so both field
  /// number and wire type must match a case.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognised tags are stored rather than rejected, including a known field number
            // that arrives with an unexpected wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If a scalar tag repeats, each read overwrites the last, so the final occurrence in
            // the input wins.
            IdProfile = input.ReadInt32();
            break;
          }
          case 18: {
            GuidProfile = input.ReadString();
            break;
          }
          case 26: {
            Name = input.ReadString();
            break;
          }
          case 32: {
            RosReestr = input.ReadBool();
            break;
          }
          case 40: {
            Federal = input.ReadBool();
            break;
          }
          case 50: {
            // If tag 50 appears twice, the second body merges into the instance created by the
            // first instead of replacing it, matching MergeFrom.
            if (illegal_ == null) {
              Illegal = new global::SelvaLio.IllegalData();
            }
            input.ReadMessage(Illegal);
            break;
          }
          case 58: {
            if (social_ == null) {
              Social = new global::SelvaLio.SocialData();
            }
            input.ReadMessage(Social);
            break;
          }
          case 64: {
            Uncategory = input.ReadBool();
            break;
          }
          case 72: {
            Dynamic = input.ReadBool();
            break;
          }
          case 82: {
            // Same create-then-merge step as Illegal, so repeated tag 82 bodies combine.
            if (nonEducational_ == null) {
              NonEducational = new global::SelvaLio.NonEducationalData();
            }
            input.ReadMessage(NonEducational);
            break;
          }
          case 90: {
            if (other_ == null) {
              Other = new global::SelvaLio.OtherData();
            }
            input.ReadMessage(Other);
            break;
          }
          case 96: {
            IsStandart = input.ReadBool();
            break;
          }
          case 104: {
            SafeSearch = input.ReadBool();
            break;
          }
          // Field 14 is the highest number here, and its tag 112 still fits in the single byte
          // counted in CalculateSize.
          case 112: {
            StealthMode = input.ReadBool();
            break;
          }
        }
    }
  }

}
}
