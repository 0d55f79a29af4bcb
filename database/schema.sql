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

/* Lecteurs : la ligne id 0 porte les valeurs générales. */
create table LECTEUR (
    ID integer not null primary key,
    DESIGNATION varchar(100),
    SERVICE integer,
    PRESTATION integer,
    REPAS integer,
    NO_RECORD_PASSAGE integer,
    ANTI_PASS_BACK_SEC integer,
    CONSULTATION integer,
    BOISSONADD integer,
    ENTREE integer,
    SERVICE_HORS_RESA integer,
    DISPLAY_PHOTO integer,
    DISPLAY_SOLDE integer,
    DISPLAY_SOLDE_STUDENT integer,
    DISPLAY_SOLDE_POSTPAIEMENT integer,
    DISPLAYSOLDE_NREPASSEUL integer,
    CONNEXIONINFO varchar(200));
insert into LECTEUR (ID, DESIGNATION, SERVICE_HORS_RESA) values (0, 'Paramètres généraux', 0);

create table TOUCHPANEL_PARAMS (DISPLAY_PHOTOS integer);
insert into TOUCHPANEL_PARAMS values (0);

create table LECTEUR_TOUCHPANEL (ID integer not null primary key, MODELE varchar(20));

create table LECTEUR_LOG (ID integer not null primary key, LECTEUR integer, JOUR_HEURE timestamp, CONNECTED integer);
create generator LECTEUR_LOG;

create table PRESTATION (ID integer not null primary key, DESIGNATION varchar(100), SERVICE integer, NO_CONTROL integer);

create table ACCES (
    ID integer not null primary key,
    PRESTATION integer,
    VALEUR integer,
    REGROUPEMENT integer,
    LUNDI integer default 0, MARDI integer default 0, MERCREDI integer default 0, JEUDI integer default 0,
    VENDREDI integer default 0, SAMEDI integer default 0, DIMANCHE integer default 0,
    FERIE integer default 0);

create table HEURE_ACCES (ID integer not null primary key, ACCES integer, HEURE_DEBUT timestamp, HEURE_FIN timestamp);

create table PRESTATION_LECTEUR (PRESTATION integer, LECTEUR integer);

create table REPAS (ID integer not null primary key, DESIGNATION varchar(100), HEURE_DEBUT timestamp, HEURE_FIN timestamp, NO_COMPTE_PASSAGE integer);

create table PASSAGE (
    ID integer not null primary key,
    JOUR date,
    SERVICE integer,
    IDREPAS integer,
    PRESTATION integer,
    LECTEUR integer,
    REFUS integer default 0,
    FORCED integer default 0,
    TYPE_PASSAGE integer default 0,
    DATE_REPAS_RESA date,
    RESERVATION integer);
create generator PASSAGE;

create table PARAM_MAIL (
    "FROM" varchar(100),
    HOST varchar(100),
    PORT integer,
    "USER" varchar(100),
    PASS varchar(100),
    SSLTYPE integer,
    AUTHENTICATIONTYPE integer);
