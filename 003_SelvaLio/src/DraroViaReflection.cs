/*
 * Builds the protobuf file descriptor for this namespace's message and enum types once, when the
 * class is first used, and exposes it read-only through the Descriptor property. The static
 * constructor decodes an embedded base64 string into a serialized file descriptor. It hands those
 * bytes to FileDescriptor.FromGeneratedCode together with the Timestamp well-known-type descriptor
 * it depends on and a table tying each enum and message to its C# type, parser and property names.
 * The only shared state is the static descriptor field, which the constructor writes and the
 * property reads; callers need no set-up call, because the runtime runs the constructor before
 * Descriptor is first read.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace SelvaLio {

/// <summary>Holder for reflection information generated from Protos/drarovia.proto</summary>
public static class DraroviaReflection {

  #region Descriptor
  /// <summary>
  /// Assigned only by the static constructor below and never reassigned in this class, so after
  /// type initialization it refers to the one descriptor instance that every reader of Descriptor
  /// shares.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// Entry point for reflection over these message types, such as finding a message's fields by
  /// name or walking the declared enums.
  /// </summary>
  public static pbr::FileDescriptor Descriptor {
    // Returns the field set by the static constructor; the runtime guarantees that constructor has
    // finished before this getter runs, so callers never see an unset value from a successful
    // initialization. If the constructor threw, for example on malformed base64, every access to
    // this class fails with a TypeInitializationException instead of returning null.
    get { return descriptor; }
  }

  /// <summary>
  /// The runtime runs this type initializer exactly once per application domain and blocks other
  /// threads that touch the class until it completes, so no locking is needed around building the
  /// descriptor.
  /// </summary>
  static DraroviaReflection() {
    // The chunks are joined before decoding, so line breaks between chunks carry no meaning; only
    // the concatenated whole must be valid base64, and Convert.FromBase64String throws
    // FormatException otherwise. The resulting bytes are a serialized file descriptor message, not
    // C# data, and are parsed by the protobuf library on the next statement.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
      "ChZQcm90b3MvbmV0cG9saWNlLnByb3RvEgluZXRwb2xpY2UaH2dvb2dsZS9w",
      "cm90b2J1Zi90aW1lc3RhbXAucHJvdG8iBwoFRW1wdHkiLwoNU3RhdHVzUmVx",
      "dWVzdBIOCgZzdGF0dXMYASABKAUSDgoGcGVyaW9kGAIgASgBIkMKC1N0YXR1",
      "c1JlcGx5Eg4KBnN0YXR1cxgBIAEoBRIOCgZwZXJpb2QYAiABKAESFAoMc3Rl",
      "YWx0aF9tb2RlGAMgASgIIj0KB1Byb2ZpbGUSDAoEbmFtZRgBIAEoCRIkCgRk",
      "YXRhGAIgASgLMhYubmV0cG9saWNlLlByb2ZpbGVEYXRhIjQKDExpc3RQcm9m",
      "aWxlcxIkCghwcm9maWxlcxgBIAMoCzISLm5ldHBvbGljZS5Qcm9maWxlIvUC",
      "CgtQcm9maWxlRGF0YRIRCglpZFByb2ZpbGUYASABKAUSEwoLZ3VpZFByb2Zp",
      "bGUYAiABKAkSDAoETmFtZRgDIAEoCRIRCglSb3NSZWVzdHIYBCABKAgSDwoH",
      "RmVkZXJhbBgFIAEoCBInCgdJbGxlZ2FsGAYgASgLMhYubmV0cG9saWNlLkls",
      "bGVnYWxEYXRhEiUKBlNvY2lhbBgHIAEoCzIVLm5ldHBvbGljZS5Tb2NpYWxE",
      "YXRhEhIKClVuY2F0ZWdvcnkYCCABKAgSDwoHRHluYW1pYxgJIAEoCBI1Cg5O",
      "b25FZHVjYXRpb25hbBgKIAEoCzIdLm5ldHBvbGljZS5Ob25FZHVjYXRpb25h",
      "bERhdGESIwoFT3RoZXIYCyABKAsyFC5uZXRwb2xpY2UuT3RoZXJEYXRhEhIK",
      "CklzU3RhbmRhcnQYDCABKAgSEgoKU2FmZVNlYXJjaBgNIAEoCBITCgtTdGVh",
      "bHRoTW9kZRgOIAEoCCI6CgtJbGxlZ2FsRGF0YRIrCgpjYXRlZ29yaWVzGAEg",
      "AygLMhcubmV0cG9saWNlLkNhdGVnb3J5RGF0YSI5CgpTb2NpYWxEYXRhEisK",
      "CmNhdGVnb3JpZXMYASADKAsyFy5uZXRwb2xpY2UuQ2F0ZWdvcnlEYXRhIkEK",
      "Ek5vbkVkdWNhdGlvbmFsRGF0YRIrCgpjYXRlZ29yaWVzGAEgAygLMhcubmV0",
      "cG9saWNlLkNhdGVnb3J5RGF0YSI4CglPdGhlckRhdGESKwoKY2F0ZWdvcmll",
      "cxgBIAMoCzIXLm5ldHBvbGljZS5DYXRlZ29yeURhdGEiTQoMQ2F0ZWdvcnlE",
      "YXRhEhIKCmlkQ2F0ZWdvcnkYASABKAUSDAoEY3VpZBgCIAEoBRINCgVibG9j",
      "axgDIAEoCBIMCgRuYW1lGAQgASgJIiUKDlByb2ZpbGVEZWZhdWx0EhMKC2d1",
      "aWRQcm9maWxlGAEgASgJIiwKCUxvZ2luRGF0YRINCgVsb2dpbhgBIAEoCRIQ",
      "CghwYXNzd29yZBgCIAEoCSIsCgtMb2dpblJlc3VsdBIMCgRjb2RlGAEgASgF",
      "Eg8KB21lc3NhZ2UYAiABKAkiXQoMUmVnaXN0ZXJEYXRhEgwKBG5pY2sYASAB",
      "KAkSDAoEbmFtZRgCIAEoCRIQCghsYXN0TmFtZRgDIAEoCRINCgVlbWFpbBgE",
      "IAEoCRIQCghwYXNzd29yZBgFIAEoCSIvCg5SZWdpc3RlclJlc3VsdBIMCgRj",
      "b2RlGAEgASgFEg8KB21lc3NhZ2UYAiABKAkizAEKC0xpY2Vuc2VJbmZvEjMK",
      "BnJlc3VsdBgBIAEoDjIjLm5ldHBvbGljZS5FbnVtRXhwaXJhdGlvbkRhdGVS",
      "ZXN1bHQSDgoGTnVtYmVyGAIgASgFEhAKCFdvcmtEYXlzGAMgASgFEg8KB0lz",
      "VHJpYWwYBCABKAgSEgoKU2xvdHNDb3VudBgFIAEoBRIRCglTbG90c0xlZnQY",
      "BiABKAUSLgoKQ3JlYXRlRGF0ZRgHIAEoCzIaLmdvb2dsZS5wcm90b2J1Zi5U",
      "aW1lc3RhbXAiGwoJTGljZW5zZUlEEg4KBk51bWJlchgBIAEoBSI3CgxMaXN0",
      "TGljZW5zZXMSJwoHbGljZW5zZRgBIAMoCzIWLm5ldHBvbGljZS5MaWNlbnNl",
      "SW5mbyIlCg5MaXN0VXJsUHJvZmlsZRITCgtndWlkUHJvZmlsZRgBIAEoCSI3",
      "Cg9MaXN0VXJsUmVzcG9uc2USJAoIbGlzdFVybHMYASADKAsyEi5uZXRwb2xp",
      "Y2UuTGlzdFVSTCJgCgdMaXN0VVJMEiMKB2VudW1VUkwYASABKA4yEi5uZXRw",
      "b2xpY2UuRW51bVVSTBILCgN1cmwYAiABKAkSEQoJc3RhcnRUaW1lGAMgASgD",
      "EhAKCHN0b3BUaW1lGAQgASgDIl0KCkxpc3RVcmxBZGQSKgoHcHJvZmlsZRgB",
      "IAEoCzIZLm5ldHBvbGljZS5MaXN0VXJsUHJvZmlsZRIjCgd1cmxEYXRhGAIg",
      "ASgLMhIubmV0cG9saWNlLkxpc3RVUkwiSAoNTGlzdFVybFJlbW92ZRIqCgdw",
      "cm9maWxlGAEgASgLMhkubmV0cG9saWNlLkxpc3RVcmxQcm9maWxlEgsKA3Vy",
      "bBgCIAEoCSIjChBWZXJzaW9uTmV0UG9saWNlEg8KB3ZlcnNpb24YASABKAki",
      "OQoTUGVuZGluZ1VuYmxvY2tSZXBseRISCgpoYXNQZW5kaW5nGAEgASgIEg4K",
      "BmRvbWFpbhgCIAEoCSIgCg9TYXZlZExvZ2luUmVwbHkSDQoFbG9naW4YASAB",
      "KAkidQoOSm91cm5hbFJlcXVlc3QSKAoEZnJvbRgBIAEoCzIaLmdvb2dsZS5w",
      "cm90b2J1Zi5UaW1lc3RhbXASJgoCdG8YAiABKAsyGi5nb29nbGUucHJvdG9i",
      "dWYuVGltZXN0YW1wEhEKCW1heF9jb3VudBgDIAEoBSKMAQoNSm91cm5hbFJl",
      "Y29yZBIMCgR1c2VyGAEgASgJEgwKBGhvc3QYAiABKAkSDAoEcGFnZRgDIAEo",
      "CRIoCgR0aW1lGAQgASgLMhouZ29vZ2xlLnByb3RvYnVmLlRpbWVzdGFtcBIP",
      "CgdhbGxvd2VkGAUgASgIEhYKDmNhdGVnb3J5X25hbWVzGAYgASgJIjkKDEpv",
      "dXJuYWxSZXBseRIpCgdyZWNvcmRzGAEgAygLMhgubmV0cG9saWNlLkpvdXJu",
      "YWxSZWNvcmQiVAoNRmlsZUV4dGVuc2lvbhIKCgJpZBgBIAEoBRIUCgxmaWxl",
      "X3R5cGVfaWQYAiABKAUSDAoEbmFtZRgDIAEoCRITCgtkZXNjcmlwdGlvbhgE",
      "IAEoCSJSCghGaWxlVHlwZRIKCgJpZBgBIAEoBRIMCgRuYW1lGAIgASgJEiwK",
      "CmV4dGVuc2lvbnMYAyADKAsyGC5uZXRwb2xpY2UuRmlsZUV4dGVuc2lvbiI5",
      "Cg5GaWxlVHlwZXNSZXBseRInCgpmaWxlX3R5cGVzGAEgAygLMhMubmV0cG9s",
      "aWNlLkZpbGVUeXBlIi8KFkJsb2NrZWRFeHRlbnNpb25zUmVwbHkSFQoNZXh0",
      "ZW5zaW9uX2lkcxgBIAMoBSJLChxTYXZlQmxvY2tlZEV4dGVuc2lvbnNSZXF1",
      "ZXN0EhQKDGd1aWRfcHJvZmlsZRgBIAEoCRIVCg1leHRlbnNpb25faWRzGAIg",
      "AygFInwKEVVwZGF0ZVN0YXR1c1JlcGx5EhEKCXN1cHBvcnRlZBgBIAEoCBIN",
      "CgVzdGF0ZRgCIAEoBRIPCgd2ZXJzaW9uGAMgASgJEhMKC2lzX2NyaXRpY2Fs",
      "GAQgASgIEg0KBWZvdW5kGAUgASgIEhAKCHByb2dyZXNzGAYgASgFIiYKFFVw",
      "ZGF0ZUNvbmZpcm1SZXF1ZXN0Eg4KBmFjY2VwdBgBIAEoCCpQChhFbnVtRXhw",
      "aXJhdGlvbkRhdGVSZXN1bHQSCAoERG9uZRAAEgkKBUVycm9yEAESDQoJTm9M",
      "aWNlbnNlEAISEAoMTmV0d29ya0Vycm9yEAMqMQoHRW51bVVSTBISCg5VcmxJ",
      "bkJsYWNrTGlzdBAAEhIKDlVybEluV2hpdGVMaXN0EAEypg4KDU5ldFBvbGlj",
      "ZUdSUEMSNQoJR2V0U3RhdHVzEhAubmV0cG9saWNlLkVtcHR5GhYubmV0cG9s",
      "aWNlLlN0YXR1c1JlcGx5EjcKCVNldFN0YXR1cxIYLm5ldHBvbGljZS5TdGF0",
      "dXNSZXF1ZXN0GhAubmV0cG9saWNlLkVtcHR5EjgKC0dldFByb2ZpbGVzEhAu",
      "bmV0cG9saWNlLkVtcHR5GhcubmV0cG9saWNlLkxpc3RQcm9maWxlcxI3CgtT",
      "YXZlUHJvZmlsZRIWLm5ldHBvbGljZS5Qcm9maWxlRGF0YRoQLm5ldHBvbGlj",
      "ZS5FbXB0eRI/ChBDcmVhdGVOZXdQcm9maWxlEhkubmV0cG9saWNlLlByb2Zp",
      "bGVEZWZhdWx0GhAubmV0cG9saWNlLkVtcHR5EjsKDFJlbW92ZVBvbGljeRIZ",
      "Lm5ldHBvbGljZS5Qcm9maWxlRGVmYXVsdBoQLm5ldHBvbGljZS5FbXB0eRJA",
      "ChFHZXRQcm9maWxlRGVmYXVsdBIQLm5ldHBvbGljZS5FbXB0eRoZLm5ldHBv",
      "bGljZS5Qcm9maWxlRGVmYXVsdBJAChFTZXRQcm9maWxlRGVmYXVsdBIZLm5l",
      "dHBvbGljZS5Qcm9maWxlRGVmYXVsdBoQLm5ldHBvbGljZS5FbXB0eRI1CgVM",
      "b2dpbhIULm5ldHBvbGljZS5Mb2dpbkRhdGEaFi5uZXRwb2xpY2UuTG9naW5S",
      "ZXN1bHQSPgoIUmVnaXN0ZXISFy5uZXRwb2xpY2UuUmVnaXN0ZXJEYXRhGhku",
      "bmV0cG9saWNlLlJlZ2lzdGVyUmVzdWx0EjoKDkdldExpY2Vuc2VJbmZvEhAu",
      "bmV0cG9saWNlLkVtcHR5GhYubmV0cG9saWNlLkxpY2Vuc2VJbmZvEjwKD0dl",
      "dExpc3RMaWNlbnNlcxIQLm5ldHBvbGljZS5FbXB0eRoXLm5ldHBvbGljZS5M",
      "aXN0TGljZW5zZXMSNAoKU2V0TGljZW5zZRIULm5ldHBvbGljZS5MaWNlbnNl",
      "SUQaEC5uZXRwb2xpY2UuRW1wdHkSRAoLR2V0TGlzdFVSTHMSGS5uZXRwb2xp",
      "Y2UuTGlzdFVybFByb2ZpbGUaGi5uZXRwb2xpY2UuTGlzdFVybFJlc3BvbnNl",
      "EjcKDEFkZFVSTFRvTGlzdBIVLm5ldHBvbGljZS5MaXN0VXJsQWRkGhAubmV0",
      "cG9saWNlLkVtcHR5Ej8KEVJlbW92ZVVSTEZyb21MaXN0EhgubmV0cG9saWNl",
      "Lkxpc3RVcmxSZW1vdmUaEC5uZXRwb2xpY2UuRW1wdHkSNwoRU3luY2hyb25p",
      "emVQb2xpY3kSEC5uZXRwb2xpY2UuRW1wdHkaEC5uZXRwb2xpY2UuRW1wdHkS",
      "RAoTR2V0VmVyc2lvbk5ldFBvbGljZRIQLm5ldHBvbGljZS5FbXB0eRobLm5l",
      "dHBvbGljZS5WZXJzaW9uTmV0UG9saWNlEksKF0dldFBlbmRpbmdVbmJsb2Nr",
      "RG9tYWluEhAubmV0cG9saWNlLkVtcHR5Gh4ubmV0cG9saWNlLlBlbmRpbmdV",
      "bmJsb2NrUmVwbHkSPQoNR2V0U2F2ZWRMb2dpbhIQLm5ldHBvbGljZS5FbXB0",
      "eRoaLm5ldHBvbGljZS5TYXZlZExvZ2luUmVwbHkSQAoKR2V0Sm91cm5hbBIZ",
      "Lm5ldHBvbGljZS5Kb3VybmFsUmVxdWVzdBoXLm5ldHBvbGljZS5Kb3VybmFs",
      "UmVwbHkSMgoMQ2xlYXJKb3VybmFsEhAubmV0cG9saWNlLkVtcHR5GhAubmV0",
      "cG9saWNlLkVtcHR5EkgKGUdldEZpbGVUeXBlc0FuZEV4dGVuc2lvbnMSEC5u",
      "ZXRwb2xpY2UuRW1wdHkaGS5uZXRwb2xpY2UuRmlsZVR5cGVzUmVwbHkSWgoa",
      "R2V0UG9saWN5QmxvY2tlZEV4dGVuc2lvbnMSGS5uZXRwb2xpY2UuUHJvZmls",
      "ZURlZmF1bHQaIS5uZXRwb2xpY2UuQmxvY2tlZEV4dGVuc2lvbnNSZXBseRJY",
      "ChtTYXZlUG9saWN5QmxvY2tlZEV4dGVuc2lvbnMSJy5uZXRwb2xpY2UuU2F2",
      "ZUJsb2NrZWRFeHRlbnNpb25zUmVxdWVzdBoQLm5ldHBvbGljZS5FbXB0eRJB",
      "Cg9HZXRVcGRhdGVTdGF0dXMSEC5uZXRwb2xpY2UuRW1wdHkaHC5uZXRwb2xp",
      "Y2UuVXBkYXRlU3RhdHVzUmVwbHkSQQoPQ2hlY2tGb3JVcGRhdGVzEhAubmV0",
      "cG9saWNlLkVtcHR5GhwubmV0cG9saWNlLlVwZGF0ZVN0YXR1c1JlcGx5EkIK",
      "DUNvbmZpcm1VcGRhdGUSHy5uZXRwb2xpY2UuVXBkYXRlQ29uZmlybVJlcXVl",
      "c3QaEC5uZXRwb2xpY2UuRW1wdHlCDKoCCU5QU2VydmljZWIGcHJvdG8z"));
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.TimestampReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(new[] {typeof(global::SelvaLio.EnumExpirationDateResult), typeof(global::SelvaLio.EnumURL), }, null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.Empty), global::SelvaLio.Empty.Parser, null, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.StatusRequest), global::SelvaLio.StatusRequest.Parser, new[]{ "Status", "Period" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.StatusReply), global::SelvaLio.StatusReply.Parser, new[]{ "Status", "Period", "StealthMode" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.Profile), global::SelvaLio.Profile.Parser, new[]{ "Name", "Data" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.ListProfiles), global::SelvaLio.ListProfiles.Parser, new[]{ "Profiles" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.ProfileData), global::SelvaLio.ProfileData.Parser, new[]{ "IdProfile", "GuidProfile", "Name", "RosReestr", "Federal", "Illegal", "Social", "Uncategory", "Dynamic", "NonEducational", "Other", "IsStandart", "SafeSearch", "StealthMode" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.IllegalData), global::SelvaLio.IllegalData.Parser, new[]{ "Categories" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.SocialData), global::SelvaLio.SocialData.Parser, new[]{ "Categories" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.NonEducationalData), global::SelvaLio.NonEducationalData.Parser, new[]{ "Categories" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.OtherData), global::SelvaLio.OtherData.Parser, new[]{ "Categories" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.CategoryData), global::SelvaLio.CategoryData.Parser, new[]{ "IdCategory", "Cuid", "Block", "Name" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.ProfileDefault), global::SelvaLio.ProfileDefault.Parser, new[]{ "GuidProfile" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.LoginData), global::SelvaLio.LoginData.Parser, new[]{ "Login", "Password" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.LoginResult), global::SelvaLio.LoginResult.Parser, new[]{ "Code", "Message" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.RegisterData), global::SelvaLio.RegisterData.Parser, new[]{ "Nick", "Name", "LastName", "Email", "Password" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.RegisterResult), global::SelvaLio.RegisterResult.Parser, new[]{ "Code", "Message" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.LicenseInfo), global::SelvaLio.LicenseInfo.Parser, new[]{ "Result", "Number", "WorkDays", "IsTrial", "SlotsCount", "SlotsLeft", "CreateDate" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.LicenseID), global::SelvaLio.LicenseID.Parser, new[]{ "Number" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.ListLicenses), global::SelvaLio.ListLicenses.Parser, new[]{ "License" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.ListUrlProfile), global::SelvaLio.ListUrlProfile.Parser, new[]{ "GuidProfile" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.ListUrlResponse), global::SelvaLio.ListUrlResponse.Parser, new[]{ "ListUrls" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.ListURL), global::SelvaLio.ListURL.Parser, new[]{ "EnumURL", "Url", "StartTime", "StopTime" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.ListUrlAdd), global::SelvaLio.ListUrlAdd.Parser, new[]{ "Profile", "UrlData" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.ListUrlRemove), global::SelvaLio.ListUrlRemove.Parser, new[]{ "Profile", "Url" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.VersionDraroVia), global::SelvaLio.VersionDraroVia.Parser, new[]{ "Version" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.PendingUnblockReply), global::SelvaLio.PendingUnblockReply.Parser, new[]{ "HasPending", "Domain" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.SavedLoginReply), global::SelvaLio.SavedLoginReply.Parser, new[]{ "Login" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.JournalRequest), global::SelvaLio.JournalRequest.Parser, new[]{ "From", "To", "MaxCount" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.JournalRecord), global::SelvaLio.JournalRecord.Parser, new[]{ "User", "Host", "Page", "Time", "Allowed", "CategoryNames" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.JournalReply), global::SelvaLio.JournalReply.Parser, new[]{ "Records" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.FileExtension), global::SelvaLio.FileExtension.Parser, new[]{ "Id", "FileTypeId", "Name", "Description" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.FileType), global::SelvaLio.FileType.Parser, new[]{ "Id", "Name", "Extensions" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.FileTypesReply), global::SelvaLio.FileTypesReply.Parser, new[]{ "FileTypes" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.BlockedExtensionsReply), global::SelvaLio.BlockedExtensionsReply.Parser, new[]{ "ExtensionIds" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.SaveBlockedExtensionsRequest), global::SelvaLio.SaveBlockedExtensionsRequest.Parser, new[]{ "GuidProfile", "ExtensionIds" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.UpdateStatusReply), global::SelvaLio.UpdateStatusReply.Parser, new[]{ "Supported", "State", "Version", "IsCritical", "Found", "Progress" }, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SelvaLio.UpdateConfirmRequest), global::SelvaLio.UpdateConfirmRequest.Parser, new[]{ "Accept" }, null, null, null, null)
        }));
  }
  #endregion

}

}
#endregion Designer generated code
