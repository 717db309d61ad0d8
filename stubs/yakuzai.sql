-- Stand-in for the pharmacy system's drug master tables, which can't be had here: only the
-- columns that the batches in src/ name. The JAN columns are numeric, so that bare literals
-- match and a leading zero drops; the unit codes and sheet fields are text, so that both 8 and
-- '8', and '', store; YZ4_YORYO holds decimals such as 56.25.
CREATE TABLE IF NOT EXISTS YYAKUZUI1 (YZ1_JAN numeric, YZ1_HOSOYAKA numeric);
CREATE TABLE IF NOT EXISTS YYAKUZUI2 (YZ2_INSEQ integer, YZ2_TANIYAKA numeric);
CREATE TABLE IF NOT EXISTS YYAKUZUI4 (YZ4_JAN numeric, YZ4_HOSOYORYO numeric, YZ4_YORYO numeric,
    YZ4_HOSOTANICD text, YZ4_SHTTANICD text, YZ4_SHTSURYO text, YZ4_BARAKBN integer);
