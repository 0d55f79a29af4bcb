/* Tables de la base MIVENIX que lisent et écrivent TestBadge et la bibliothèque MIVENIX. */

create table SITES (ID integer not null primary key);

create table PARAM_BADGES (
    MODELE_BADGE integer,
    PROX_BADGE_5_CHIFFRES integer,
    AUTORISER_SITE_0 integer,
    CODEBARRECRYPTED_ONLY integer,
    PROXCRYPTED_ONLY integer,
    CONTROLER_MODULO integer,
    NOCHECKBADGEVALIDONTOUCHPANEL integer,
    TABLEBADGE_ISDECIMAL integer);
insert into PARAM_BADGES values (5, 0, 0, 0, 0, 0, 0, 1);

create table MODELEBADGE_FOR_BADGES (BADGE_DEBUT integer, BADGE_FIN integer, MODELEBADGE integer);

create table BADGE_OUBLI_PASSAGE (ID integer not null primary key);

create table BADGE (
    BADGE_NUM varchar(40),
    BADGE integer,
    FONCTION_BADGES_TECH integer,
    TYPE_BADGE integer,
    INACTIF integer,
    INDIVIDU integer);
