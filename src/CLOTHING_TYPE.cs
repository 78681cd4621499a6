// Clothing type numbers (CLOTHING_nnn = nnn) that the ranking avatar leaves out.
public enum CLOTHING_TYPE {
  CLOTHING_002 = 2,
  CLOTHING_006 = 6,
  CLOTHING_007 = 7,
  CLOTHING_008 = 8,
  CLOTHING_011 = 11,
  CLOTHING_015 = 15,
  CLOTHING_023 = 23,
  CLOTHING_024 = 24,
  CLOTHING_026 = 26,
  CLOTHING_027 = 27,
  CLOTHING_051 = 51,
  CLOTHING_052 = 52,
  CLOTHING_053 = 53,
}
